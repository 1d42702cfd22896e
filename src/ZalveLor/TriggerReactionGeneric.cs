/*
 * Waits triggerDelay, then asks the target's PlayerController to play the named reaction with this
 * FSM's owner as the source, and finishes. The controller is looked up in OnEnter, before the
 * wait.
 */
using HutongGames.PlayMaker;
using UnityEngine;
using System.Collections;

namespace ZalveLor {
   
    public class TriggerReactionGeneric : FsmStateAction
    {

        public FsmGameObject target;
        public FsmString reactionName;
        public FsmFloat triggerDelay;

        private PlayerController _target;

        public override void OnEnter()
        {
            _target = target.Value.GetRequiredComponent<PlayerController>();
            StartCoroutine(DoTriggerReaction());
            
        }

        IEnumerator DoTriggerReaction()
        {
            yield return new WaitForSeconds(triggerDelay.Value);
            _target.TriggerReaction(reactionName.Value, Owner);
            Finish();
        }
    }
}
