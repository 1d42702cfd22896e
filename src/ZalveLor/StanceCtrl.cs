/*
 * Marks a collider object as a stance identified by its id string.
 */
using JetBrains.Annotations;
using UnityEngine;

namespace ZalveLor
{
    [RequireComponent(typeof(Collider))]
    public class StanceCtrl : BaseBehaviour
    {
        [UsedImplicitly] public string id;
    }
}
