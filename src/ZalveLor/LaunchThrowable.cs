/*
 * Throws the throwable held in the chosen hand, or in both hands for any other Hand value, by
 * starting one delayed Toss coroutine per throwable. Each toss starts the ThrowableController
 * spinning and detaches the object from its parent. It then adds a Rigidbody that is pushed and
 * spun according to the player's facing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;

namespace ZalveLor
{
    public class LaunchThrowable : PlayerStateAction
    {
        public TossThrowable.Hand hand;
        public FsmFloat       tossForce;
        public FsmFloat       torqueForce = 10f;
        public ForceMode      forceMode;
        public FsmBool        useGravity = true;
        public FsmFloat       spawnDelay;
        public FsmFloat       tossDelay;

        GameObject _throwable;
        Rigidbody  _rb;

        public override void OnEnter()
        {
            if (hand == TossThrowable.Hand.Right)
            {
                StartCoroutine(Toss(playerCtrl.rightHandThrowable, tossDelay.Value));
                // The coroutine already holds the throwable as an argument, so clearing the hand
                // slot here does not stop the toss.
                playerCtrl.rightHandThrowable = null;
            }
            else if (hand == TossThrowable.Hand.Left)
            {
                StartCoroutine(Toss(playerCtrl.leftHandThrowable, tossDelay.Value));
                playerCtrl.leftHandThrowable = null;
            }
            else
            {
                StartCoroutine(Toss(playerCtrl.rightHandThrowable, tossDelay.Value));
                StartCoroutine(Toss(playerCtrl.leftHandThrowable, tossDelay.Value));

                playerCtrl.rightHandThrowable = null;
                playerCtrl.leftHandThrowable = null;
            }
        }

        IEnumerator Toss(GameObject throwable, float delay)
        {
            // An empty hand ends the coroutine at once, so a both-hand throw with one hand empty
            // tosses only the other.
            if (throwable == null) { yield break; }

            yield return new WaitForSeconds(delay);
            
            ThrowableController tc = throwable.GetComponent<ThrowableController>();
            tc.spin = true;
            // Facing is read after the delay, so turning during tossDelay changes the throw
            // direction.
            tc.torqueVector = playerCtrl.facingRight ? Vector3.right : Vector3.left;
            tc.pieceVelocity = playerCtrl.facingRight ? Vector3.right : Vector3.left;
            tc.Spawn(playerCtrl);

            throwable.transform.SetParent(null);
            EnableRigidbody(throwable);
        }

        void EnableRigidbody(GameObject throwable)
        {
            // _rb is a single field, so it holds only the body from the most recent toss.
            _rb = throwable.AddComponent<Rigidbody>();
            // Force and torque take opposite signs from facing. Facing right with tossForce 5 and
            // torqueForce 10 gives force (5, 0, 0) and torque (0, 0, -10).
            _rb.AddForce(ChooseForceVector() * tossForce.Value, forceMode);
            _rb.AddTorque(torqueForce.Value * ChooseTorqueSign() * Vector3.forward, forceMode);
            _rb.isKinematic = false;
            _rb.useGravity = useGravity.Value;
            // With gravity off, vertical position is frozen; with gravity on, all constraints are
            // removed.
            _rb.constraints = useGravity.Value ?
                RigidbodyConstraints.None :
                RigidbodyConstraints.FreezePositionY;
        }

        Vector3 ChooseForceVector()
        {
            return playerCtrl.facingRight ? Vector3.right : Vector3.left;
        }

        float ChooseTorqueSign()
        {
            return playerCtrl.facingRight ? -1f : 1f;
        }
    }
} // namespace ZalveLor
