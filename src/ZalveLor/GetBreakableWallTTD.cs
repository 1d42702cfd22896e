/*
 * PlayMaker action that copies a wall's BreakableWallCtrl.timeToDestroy into an enum variable and
 * finishes in the same frame.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace ZalveLor
{
    public class GetBreakableWallTTD : FsmStateAction
    {
        public FsmGameObject wallVariable;
        
        /// <summary>
        /// Ties the FsmEnum to the TimeToDestroy enum type.
        /// </summary>
        [ObjectType(typeof(BreakableWallCtrl.TimeToDestroy))]
        public FsmEnum storeValue;

        public FsmEvent nullEvent;

        private BreakableWallCtrl _bw;
        
        public override void OnEnter()
        {
            if (wallVariable.Value == null)
            {
                // An empty wall variable sends nullEvent and stores nothing.
                Fsm.Event(nullEvent);
            }
            else
            {
                _bw = wallVariable.Value.GetComponent<BreakableWallCtrl>();

                if (_bw == null)
                {
                    // A wall without the component leaves storeValue unchanged.
                    Debug.LogError("wall has no BreakableWallCtrl");
                    Finish();
                    return;
                }

                storeValue.Value = _bw.timeToDestroy;
            }
            
            Finish();
        }
    }
}
