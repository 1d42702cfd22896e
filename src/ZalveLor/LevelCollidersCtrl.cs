/*
 * An empty BaseBehaviour subclass with no members of its own.
 */
using UnityEngine;

namespace ZalveLor
{
    public class LevelCollidersCtrl : BaseBehaviour
    {
    }
}
