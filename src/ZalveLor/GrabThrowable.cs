/*
 * Spawns a throwable from the pool into the player's chosen hand and sets its local offset and
 * rotation. It then records the throwable in the player's matching hand slot.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace ZalveLor
{
    public class GrabThrowable : PlayerStateAction
    {
        private const string RIGHT_HAND = "RightHand";
        private const string LEFT_HAND = "LeftHand";

        private const string LOG = "TossThrowable - ";

        public TossThrowable.Hand hand;
        public FsmGameObject prefab;
        public FsmVector3 spawnRotation;
        public FsmVector3 spawnPosition;

        private Rigidbody _rb;
        private GameObject _throwable;

        public override void OnEnter()
        {
            GetThrowable();
        }

        private void GetThrowable()
        {
            // Any hand other than Right looks up the LeftHand child, and Find matches it by name
            // among the player's direct children.
            var handString = hand == TossThrowable.Hand.Right ? RIGHT_HAND : LEFT_HAND;
            var handTransform = playerCtrl.transform.Find(handString);

            _throwable = PoolManager.instantiate(prefab.Value, false, "Everything");

            _throwable.transform.SetParent(null);
            _throwable.transform.SetParent(handTransform.transform);
            
            _throwable.SetActive(true);


            // These values are local to the hand, so spawnPosition and spawnRotation act as
            // offsets from it.
            _throwable.transform.localPosition = Vector3.zero + spawnPosition.Value;
            _throwable.transform.localRotation = Quaternion.Euler(spawnRotation.Value);


            if (hand == TossThrowable.Hand.Right)
            {
                playerCtrl.rightHandThrowable = _throwable;
            }
            else if (hand == TossThrowable.Hand.Left)
            {
                playerCtrl.leftHandThrowable = _throwable;
            }
        }
    }
}
