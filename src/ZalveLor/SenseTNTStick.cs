/*
 * On entering the state, finds the nearest TNT stick within senseOverlapRadius of the player and
 * stores it, or null, in an FSM variable. It sends sensedEvent if a stick was found and, when
 * requireDuck is set, only if the player is also ducking.
 */
using UnityEngine;
using System.Linq;
using HutongGames.PlayMaker;

namespace ZalveLor {
    // <summary>
    // Gives the closest stick by means of an OverlapSphere
    // The radius is custom set
    // </summary>
    public class SenseTNTStick : PlayerStateAction {
        public float senseOverlapRadius;
        public FsmGameObject saveStickInstance;
        public FsmEvent sensedEvent;
        public bool requireDuck;

        public override void OnEnter() {
            saveStickInstance.Value = GetClosestStick();
            if (saveStickInstance.Value != null) {
                if (requireDuck) {
                    if (playerCtrl.ducking) {
                        Fsm.Event(sensedEvent);
                    }
                } else {
                    Fsm.Event(sensedEvent);
                }
            }
        }

        GameObject GetClosestStick() {
            var nearColliders = Physics.OverlapSphere(playerCtrl.transform.position, senseOverlapRadius);
            // Every collider in the sphere counts, so a stick with several colliders can appear
            // more than once before the closest is picked.
            var sticks = nearColliders.Where(o => o.GetComponent<TNTStickCtrl>() != null);
            return Utilities.GetClosestObject(Owner, sticks.Select(stick => stick.gameObject).ToArray());
        }
    }
}
