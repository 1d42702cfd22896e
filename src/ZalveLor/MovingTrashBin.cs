/*
 * Calls StartMoving on the referenced bin's TrashBinCtrl on entry. On exit it calls EndMoving on
 * that same cached controller, so the two calls pair up even if the variable changes in between.
 */
using HutongGames.PlayMaker;
using UnityEngine;
using ZalveLor.CharacterSpecific;

namespace ZalveLor
{
    /// <summary>
    /// Moves a speicified <see cref="TrashBinCtrl"/>
    /// </summary>
    public class MovingTrashBin : PlayerStateAction
    {
        public FsmGameObject trashBinReference;

        private TrashBinCtrl _tb;

        public override void OnEnter()
        {
            _tb = trashBinReference.Value.GetComponent<TrashBinCtrl>();
            _tb.StartMoving();
        }

        public override void OnExit()
        {
            _tb.EndMoving();
        }
    }
}
