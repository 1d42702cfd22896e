/*
 * Branches once on entry. It sends exclusiveEvent when the current cutscene's type is Exclusive
 * and mixedEvent for any other type.
 */
using UnityEngine;

using HutongGames.PlayMaker;

namespace ZalveLor
{
    public class IsCurrentCutsceneExclusive : FsmStateAction
    {
        public FsmEvent exclusiveEvent;
        public FsmEvent mixedEvent;

        private CutscenesManager _cMgr;

        public override void OnEnter()
        {
            _cMgr = Object.FindObjectOfType<CutscenesManager>();
            // With no manager or no current cutscene it only logs an error and sends neither
            // event, so the state waits until something else moves it.
            if (_cMgr == null)
            {
                Debug.LogError("CutscenesManager is null");
                return;
            }
            if (_cMgr.CurrentCutscene == null)
            {
                Debug.LogError("Current cutscene is null");
                return;
            }

            Fsm.Event(_cMgr.CurrentCutscene.type == CutsceneType.Exclusive ? exclusiveEvent : mixedEvent);
        }
    }

}
