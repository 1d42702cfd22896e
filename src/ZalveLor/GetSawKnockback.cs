/*
 * Computes a knockback vector from a SawCtrl found in the target's children: the offset from the
 * saw's position to its knockbackEndPoint. Without a target or a saw, fallbackKnockback is stored
 * instead.
 */
namespace ZalveLor
{
    using UnityEngine;
    using HutongGames.PlayMaker;
    using ZalveLor.CharacterSpecific;

    public class GetSawKnockback : PlayerStateAction
    {
        public FsmOwnerDefault target;
        public FsmVector3 storeKnockback;
        public Vector3 fallbackKnockback;
        public bool horizontalAbs;

        private SawCtrl _saw;
        private GameObject _target;

        public override void OnEnter()
        {
            _target = Fsm.GetOwnerDefaultTarget(target);
            if (_target == null)
            {
                storeKnockback.Value = fallbackKnockback;
                return;
            }

            _saw = _target.GetComponentInChildren<SawCtrl>();
            if (_saw == null)
            {
                storeKnockback.Value = fallbackKnockback;
                return;
            }

            storeKnockback.Value = _saw.knockbackEndPoint.position - _saw.transform.position;

            if (horizontalAbs)
            {
                // Only x is mirrored, so an offset of (-2, 1, 0) becomes (2, 1, 0) and the
                // knockback points toward positive x whichever side the end point is on.
                storeKnockback.Value = new Vector3(Mathf.Abs(storeKnockback.Value.x), storeKnockback.Value.y, storeKnockback.Value.z);
            }

            Debug.Log("saw knockback: " + storeKnockback.Value);
        }
    }
}
