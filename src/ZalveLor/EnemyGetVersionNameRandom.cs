/*
 * Compares the EnemyCtrl version name with compareWith, as the plain version-name check does.
 * Instead of a single event, it picks one at random from a weighted list for the matching or the
 * different outcome. The chosen event is sent at once or after a delay.
 */
using ZalveLor.CharacterSpecific;
using HutongGames.PlayMaker;
using UnityEngine;

namespace ZalveLor
{

    public class EnemyGetVersionNameRandom : PlayerStateAction
    {
        public FsmString compareWith;
        public FsmBool stringContains;

        /// <summary>
        /// Events and weights are paired by index, as the compound array shows in the editor; the
        /// index drawn from the weights is used to read the event array.
        /// </summary>
        [CompoundArray("Events If Equals", "Event", "Weight")]
        public FsmEvent[] eventsIfEquals;

        [HasFloatSlider(0, 1)]
        public FsmFloat[] weightsIfEquals;

        public FsmFloat delayIfEquals;


        [CompoundArray("Events If Different", "Event", "Weight")]
        public FsmEvent[] eventsIfDifferent;

        [HasFloatSlider(0, 1)]
        public FsmFloat[] weightsIfDifferent;

        public FsmFloat delayIfDifferent;

        public FsmString storeVersion;

        EnemyCtrl _ec;

        DelayedEvent _delayedEvent;

        public override void OnEnter()
        {
            _ec = playerCtrl.GetComponentInChildren<EnemyCtrl>();
            if (_ec == null)
            {
                Debug.LogError(LogTag + "missing enemy controller on " + playerCtrl.name);
                Finish();
                return;
            }
            if (_ec.version == null)
            {
                Debug.LogError(LogTag + "missing version on enemy controller on " + playerCtrl.name);
                Finish();
                return;
            }
            if (!storeVersion.IsNone)
            {
                storeVersion.Value = _ec.version.versionName;
            }
            // True stringContains means a case-insensitive substring match; false means exact,
            // case-sensitive equality.
            var comparison = !stringContains.Value ? _ec.version.versionName == compareWith.Value : _ec.version.versionName.ToLower().Contains(compareWith.Value.ToLower());

            if (comparison)
            {
                // A result of -1 sends and schedules nothing.
                var randomIndex = ActionHelpers.GetRandomWeightedIndex(weightsIfEquals);
                if (randomIndex != -1)
                {
                    // Delays under 0.001 seconds count as zero and send the event this frame; for
                    // example 0.0005 sends immediately, while 0.2 schedules it through
                    // Fsm.DelayedEvent.
                    if (delayIfEquals.Value < 0.001f)
                    {
                        Fsm.Event(eventsIfEquals[randomIndex]);
                        Finish();
                    }
                    else
                    {
                        _delayedEvent = Fsm.DelayedEvent(eventsIfEquals[randomIndex], delayIfEquals.Value);
                    }
                }
            }
            else
            {
                var randomIndex = ActionHelpers.GetRandomWeightedIndex(weightsIfDifferent);
                if (randomIndex != -1)
                {
                    if (delayIfDifferent.Value < 0.001f)
                    {
                        Fsm.Event(eventsIfDifferent[randomIndex]);
                        Finish();
                    }
                    else
                    {
                        _delayedEvent = Fsm.DelayedEvent(eventsIfDifferent[randomIndex], delayIfDifferent.Value);
                    }
                }
            }
            // Reached on every path through the comparison, including after a delayed event has
            // been scheduled.
            Finish();
        }
    }

}
