/*
 * Runs one stage of a held kick. On entry it writes knockbackValue into the knockback variable and
 * reactionNameValue into reactionName, then runs a Timer that sends nextStageEvent after
 * stageDuration. The set actions and the timer are built in code and given this action's Fsm and
 * State before their OnEnter, so they act on the same machine.
 */
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;

namespace ZalveLor.FsmActions
{
    [ActionCategory("ZalveLor/Specific")]
    public class HeldKickStage : PlayerStateAction
    {
        public FsmVector3 knockback;
        public FsmString reactionName;

        public FsmVector3 knockbackValue;
        public FsmString reactionNameValue;

        public FsmFloat stageDuration;
        public FsmEvent nextStageEvent;

        private SetVector3Value setKnockback;
        private SetStringValue setReactionName;
        private Timer timer;

        public override void Reset()
        {
            knockback = null;
            reactionName = null;
            stageDuration = 0f;
            nextStageEvent = null;
        }

        public override void OnEnter()
        {
            setKnockback = new SetVector3Value()
            {
                vector3Variable = knockback,
                vector3Value = knockbackValue.Value
            };

            setKnockback.Fsm = Fsm;
            setKnockback.State = State;

            setReactionName = new SetStringValue()
            {
                stringVariable = reactionName,
                stringValue = reactionNameValue.Value
            };

            setReactionName.Fsm = Fsm;
            setReactionName.State = State;

            timer = new Timer()
            {
                time = stageDuration.Value,
                unscaledTime = false,
                finishEvent = nextStageEvent
            };

            timer.Fsm = Fsm;
            timer.State = State;

            setKnockback.OnEnter();
            setReactionName.OnEnter();
            
            timer.OnEnter();
        }

        public override void OnUpdate()
        {
            // The timer is not in the state's action list, so it advances only when this update
            // calls it.
            timer.OnFixedUpdate();
        }

        public override void OnExit()
        {
            // Fresh instances are built on each entry, so the old ones are just dropped.
            setKnockback = null;
            setReactionName = null;
            timer = null;
        }
    }
}
