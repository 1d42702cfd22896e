/*
 * Forwards target events from the AITargetCtrl under the parent PlayerController to this object's
 * PlayMaker state machine as TGT_ACQUIRED, TGT_CHANGED and TGT_LOST. References are resolved in
 * Awake so they exist before OnEnable subscribes. OnDisable removes the same handlers.
 */
using UnityEngine;

namespace ZalveLor
{
    public class AIDecisionCtrl : MonoBehaviour {

        private PlayerController playerCtrl;
        private AITargetCtrl aiTargetCtrl;
        private PlayMakerFSM aiFsm;
        /// <summary>
        /// When false, the handlers still run but send nothing.
        /// </summary>
        public bool sendFsmEvents = true;

        // Use this for initialization
        void Awake () {
            playerCtrl = GetComponentInParent<PlayerController> ();
            // Passing true includes inactive children, so the controller is found even while its
            // object is inactive.
            aiTargetCtrl = playerCtrl.GetComponentInChildren<AITargetCtrl> (true);
            aiFsm = GetComponent<PlayMakerFSM> ();
        }

        void OnEnable () {
            aiTargetCtrl.TargetAcquired += onTargetAcquired;
            aiTargetCtrl.TargetChanged += onTargetChanged;
            aiTargetCtrl.TargetLost += onTargetLost;
        }

        void OnDisable () {
            aiTargetCtrl.TargetAcquired -= onTargetAcquired;
            aiTargetCtrl.TargetChanged -= onTargetChanged;
            aiTargetCtrl.TargetLost -= onTargetLost;
        }

        void onTargetAcquired (object sender, AITargetEventArgs args) {
            if (sendFsmEvents) {
                aiFsm.SendEvent (FsmEvents.TGT_ACQUIRED);
            }
        }

        void onTargetChanged (object sender, AITargetEventArgs args) {
            if (sendFsmEvents) {
                aiFsm.SendEvent (FsmEvents.TGT_CHANGED);
            }
        }

        void onTargetLost (object sender, AITargetEventArgs args) {
            if (sendFsmEvents) {
                aiFsm.SendEvent (FsmEvents.TGT_LOST);
            }
        }
    }
}
