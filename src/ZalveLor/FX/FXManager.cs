/*
 * An empty MonoBehaviour in the ZalveLor.FX namespace, with no fields or behaviour.
 */
using UnityEngine;

namespace ZalveLor.FX
{
    public class FXManager : MonoBehaviour
    {
    }
}
