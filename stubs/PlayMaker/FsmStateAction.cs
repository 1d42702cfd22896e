// Stand-in for PlayMaker's FsmStateAction (HutongGames.PlayMaker): the base of every action, with the callbacks the Fsm runs.
// Fsm, Owner and State are set when the FSM starts (or by hand, for actions an action runs itself); Awake() is called once then.
using System.Collections;
using UnityEngine;
using Object = UnityEngine.Object;

namespace HutongGames.PlayMaker
{
    public abstract class FsmStateAction
    {
        public Fsm Fsm { get; set; }
        public GameObject Owner { get; set; }
        public FsmState State { get; set; }
        public bool Enabled { get; set; } = true;

        /// <summary>Set by Finish(); cleared when the state is entered.</summary>
        public bool Finished { get; set; }

        /// <summary>Entered and not finished: the action receives update, collision and event callbacks.</summary>
        public bool Active { get; internal set; }

        internal bool Entered;

        public virtual void Reset() { }
        public virtual void Awake() { }
        public virtual void OnEnter() { }
        public virtual void OnUpdate() { }
        public virtual void OnFixedUpdate() { }
        public virtual void OnExit() { }
        public virtual void OnGUI() { }
        public virtual void OnDrawActionGizmos() { }

        public virtual string ErrorCheck()
        {
            return null;
        }

        /// <summary>Called with each event the FSM receives while this action is active; return true to swallow it (no transition).</summary>
        public virtual bool Event(FsmEvent fsmEvent)
        {
            return false;
        }

        public virtual void DoCollisionEnter(Collision collisionInfo) { }
        public virtual void DoCollisionStay(Collision collisionInfo) { }
        public virtual void DoCollisionExit(Collision collisionInfo) { }
        public virtual void DoTriggerEnter(Collider other) { }
        public virtual void DoTriggerStay(Collider other) { }
        public virtual void DoTriggerExit(Collider other) { }

        public void Finish()
        {
            Finished = true;
            Active = false;
        }

        /// <summary>Runs the coroutine on the PlayMakerFSM that owns the FSM.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Fsm.Owner.StartCoroutine(routine);
        }

        public void StopCoroutine(Coroutine routine)
        {
            Fsm.Owner.StopCoroutine(routine);
        }
    }
}
