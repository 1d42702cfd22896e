/*
 * Checks on entry and then every frame whether the AI player is within minDistance of targetPoint
 * on every axis. Once it is, sends reachedEvent and finishes. The test is an axis-aligned box
 * around the point, not a sphere.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using ZalveLor;

namespace ZalveLor {
    public class AICheckPointReached : AIPlayerStateAction {
        // ===========================================
        public FsmVector3 targetPoint;
        public FsmEvent reachedEvent;
        public FsmFloat minDistance;

        // ===========================================
        public override void OnEnter() {
            // Checking on entry too lets a player already at the point finish without waiting a
            // frame.
            DoCheck();
        }

        public override void OnUpdate() {
            DoCheck();
        }

        // ===========================================
        private void DoCheck() {
            float x = playerCtrl.transform.position.x;
            float y = playerCtrl.transform.position.y;
            float z = playerCtrl.transform.position.z;

            float tX = targetPoint.Value.x;
            float tY = targetPoint.Value.y;
            float tZ = targetPoint.Value.z;

            // Inclusive range per axis: with target x 10 and minDistance 0.5, any x from 9.5 to
            // 10.5 passes. An offset of 0.5 on all three axes still counts as reached, though its
            // straight-line distance is about 0.87.
            bool xReached = x >= tX - this.minDistance.Value && x <= tX + this.minDistance.Value;
            bool yReached = y >= tY - this.minDistance.Value && y <= tY + this.minDistance.Value;
            bool zReached = z >= tZ - this.minDistance.Value && z <= tZ + this.minDistance.Value;

            if (xReached && yReached && zReached) {
                Fsm.Event(reachedEvent);
                Finish();
            }
        }        
    }
}
