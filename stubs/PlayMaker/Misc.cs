// Stand-in for PlayMaker's small helper types (HutongGames.PlayMaker): DelayedEvent, FsmEventData, ActionHelpers, FsmTime, the global FsmTemplate,
// and the two stock actions src runs itself (HutongGames.PlayMaker.Actions.SetVector3Value, SetStringValue).
using UnityEngine;

namespace HutongGames.PlayMaker
{
    /// <summary>An event an Fsm sends after a delay of game time; see Fsm.DelayedEvent.</summary>
    public class DelayedEvent
    {
        private readonly Fsm fsm;
        private readonly FsmEvent fsmEvent;
        private readonly float delay;
        private float timer;
        internal bool sent;

        internal DelayedEvent(Fsm fsm, FsmEvent fsmEvent, float delay)
        {
            this.fsm = fsm;
            this.fsmEvent = fsmEvent;
            this.delay = delay;
        }

        /// <summary>True once the event has gone out (or if there is no delayed event).</summary>
        public static bool WasSent(DelayedEvent delayedEvent)
        {
            return delayedEvent == null || delayedEvent.sent;
        }

        internal void Tick()
        {
            timer += Time.deltaTime;
            if (sent || timer < delay)
                return;
            sent = true;
            fsm.Event(fsmEvent);
        }
    }

    /// <summary>Base of the payloads sent with events through the static Fsm.EventData.</summary>
    public class FsmEventData
    {
    }

    public static class ActionHelpers
    {
        /// <summary>Picks an index with probability proportional to its weight; -1 if the weights add up to nothing.</summary>
        public static int GetRandomWeightedIndex(FsmFloat[] weights)
        {
            float total = 0f;
            foreach (var w in weights)
                total += w.Value;
            float pick = Random.Range(0f, total);
            for (int i = 0; i < weights.Length; i++)
            {
                if (weights[i].Value > 0f && pick <= weights[i].Value)
                    return i;
                pick -= weights[i].Value;
            }
            return -1;
        }
    }

    public static class FsmTime
    {
        public static float RealtimeSinceStartup
        {
            get { return Time.realtimeSinceStartup; }
        }
    }
}

/// <summary>An FSM kept as an asset (global namespace, as in PlayMaker); PlayMakerFSM.SetFsmTemplate runs a copy of it.</summary>
public class FsmTemplate : ScriptableObject
{
    public HutongGames.PlayMaker.Fsm fsm = new HutongGames.PlayMaker.Fsm();
}

namespace HutongGames.PlayMaker.Actions
{
    public class SetVector3Value : FsmStateAction
    {
        public FsmVector3 vector3Variable;
        public FsmVector3 vector3Value;

        public override void OnEnter()
        {
            vector3Variable.Value = vector3Value.Value;
            Finish();
        }
    }

    public class SetStringValue : FsmStateAction
    {
        public FsmString stringVariable;
        public FsmString stringValue;

        public override void OnEnter()
        {
            stringVariable.Value = stringValue.Value;
            Finish();
        }
    }
}
