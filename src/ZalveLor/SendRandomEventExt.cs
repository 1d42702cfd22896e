/*
 * Picks one event at random by weight and sends it, either at once or after delay seconds, but
 * only when the conditions hold for the current and other players read from two owner-default
 * targets. A failed condition or no pickable event finishes the action with nothing sent. With a
 * delay, the action stays active and OnUpdate finishes it once the delayed event has gone out.
 */
using ZalveLor;
using ZalveLor.Conditions;
using HutongGames.PlayMaker;
using UnityEngine;

namespace ZalveLor
{
    [HutongGames.PlayMaker.ActionCategory(ActionCategory.StateMachine)]
    [HutongGames.PlayMaker.Tooltip("Sends a Random Event picked from an array of Events. Optionally set the relative weight of each event.")]
    public class SendRandomEventExt : PlayerStateAction
    {
        [HutongGames.PlayMaker.CompoundArray("Events", "Event", "Weight")]
        public FsmEvent[] events;

        [HutongGames.PlayMaker.HasFloatSlider(0.0f, 1f)]
        public FsmFloat[] weights;
        public FsmFloat delay;
        public SensePlayerCondition[] conditions;
        [CheckForComponent(typeof(PlayerController))]
        public FsmOwnerDefault currPlayer;
        [CheckForComponent(typeof(PlayerController))]
        public FsmOwnerDefault otherPlayer;

        private DelayedEvent delayedEvent;

        private PlayerController _currPlayer;
        private PlayerController _otherPlayer;

        public override void Reset()
        {
            events = new FsmEvent[3];
            // Reset gives three event slots with equal weight 1, so each has a one-in-three
            // chance.
            weights = new[] { (FsmFloat)1f, (FsmFloat)1f, (FsmFloat)1f };
            delay = null;
        }

        public override void OnEnter()
        {
            GameObject gameObject1 = this.Fsm.GetOwnerDefaultTarget(currPlayer);
            if (gameObject1 != null)
            {
                _currPlayer = gameObject1.GetComponent<PlayerController>();
            }
            GameObject gameObject2 = this.Fsm.GetOwnerDefaultTarget(otherPlayer);
            if (gameObject2 != null)
            {
                _otherPlayer = gameObject2.GetComponent<PlayerController>();
            }

            if (this.events.Length > 0)
            {
                // -1 comes back when no index can be picked, for example when every weight is
                // zero, and the action then just finishes.
                int randomWeightedIndex = ActionHelpers.GetRandomWeightedIndex(this.weights);
                if (randomWeightedIndex != -1)
                {
                    // Evaluated with whatever players were resolved above; if a target had no
                    // object, its field keeps its earlier value or null.
                    if (!Utilities.Conditions.Verified(conditions, _currPlayer, _otherPlayer))
                    {
                        Finish();
                        return;
                    }
                   
                    // Delays under 0.001 seconds count as none, so a delay of 0 sends at once and
                    // finishes here.
                    if (this.delay.Value < 0.001f)
                    {
                        Fsm.Event(this.events[randomWeightedIndex]);
                        Finish();
                    }
                    else
                    {
                        this.delayedEvent = Fsm.DelayedEvent(this.events[randomWeightedIndex], this.delay.Value);
                    }
                   
                    return;
                }
            }
            Finish();
        }
        
        public override void OnUpdate()
        {
            if (DelayedEvent.WasSent(this.delayedEvent))
            {
                Finish();
            }
        }
    }
}
