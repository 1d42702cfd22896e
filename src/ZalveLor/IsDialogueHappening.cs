/*
 * Checks the scene's DialogueManager once on entry and sends happeningEvent or notHappeningEvent
 * according to its dialogueHappening flag. With no manager it logs an error and sends nothing.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace ZalveLor
{
    public class IsDialogueHappening : FsmStateAction
    {
        public FsmEvent happeningEvent;
        public FsmEvent notHappeningEvent;

        private DialogueManager _dialogueMgr;

        public override void OnEnter()
        {
            _dialogueMgr = Object.FindObjectOfType<DialogueManager>();
            if (_dialogueMgr == null)
            {
                Debug.LogError("Dialogue manager was not available in the scene.");
                return;
            }
            Fsm.Event(_dialogueMgr.dialogueHappening ? happeningEvent : notHappeningEvent);
        }
    }

}
