/*
 * Declares an empty MonoBehaviour with no fields or methods of its own.
 */
using UnityEngine;

namespace ZalveLor
{
    public class BodyPart : MonoBehaviour
    {
    }
}
