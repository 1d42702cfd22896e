/*
 * Each frame tests whether the box collider's volume overlaps anything on groundMask and stores
 * the answer in CloseToGround.
 */
using ZalveLor.NewZalveLor.Scripts.Utilities;
using System.Collections.Generic;
using UnityEngine;

namespace ZalveLor
{
    [RequireComponent(typeof(BoxCollider))]
    public class CloseToGroundListener : BaseBehaviour, IRefreshable
    {

        public bool CloseToGround;
        public List<Collider> groundColliders;

        public LayerMask groundMask;

        private BoxCollider _collider;

        void Awake()
        {
            _collider = GetComponent<BoxCollider>();
            groundColliders = new List<Collider>();
        }

        void Update()
        {
            // The box is built from the collider's center and size plus the transform's position
            // only, with no rotation, so rotation and scale are ignored.
            CloseToGround = Physics.CheckBox(transform.position + _collider.center, _collider.size / 2.0f, Quaternion.identity, groundMask);
        }

        public void Refresh()
        {
            groundColliders = new List<Collider>();
        }
    }
}
