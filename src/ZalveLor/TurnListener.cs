/*
 * On entry, chooses between a turn and a late-turn event by how long ago the direction change
 * happened. Within maxTimeAllowed, it sends runTurnEvent while a dash is active and turnEvent
 * otherwise; past that limit it sends ifOverTime.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace ZalveLor {
    public class TurnListener : PlayerStateAction
    {
        public FsmFloat changeDirectionTime;
        public FsmFloat maxTimeAllowed;
        public FsmEvent turnEvent;
        public FsmEvent runTurnEvent;
        public FsmEvent ifOverTime;

        public override void Reset()
        {
            // Default window; an elapsed 0.15 turns, and exactly 0.2 still counts as in time
            // because of <=.
            maxTimeAllowed = 0.2f;
        }

        public override void OnEnter()
        {
            if (Utilities.GetElapsedTimeSince(changeDirectionTime.Value) <= maxTimeAllowed.Value)
            {
				Fsm.Event(playerCtrl.DashCtrl.DashActive ? runTurnEvent : turnEvent);
            }
            else
            {
                Fsm.Event(ifOverTime);
            }
        }
    }
}
