/*
 * A PlayMaker state action that, on entering, fires canEvent if the target's special-moves
 * controller reports the chosen move as unlocked, and cannotEvent otherwise. If the target has no
 * such controller, it logs a warning and finishes without firing either event.
 */
using HutongGames.PlayMaker;
using ZalveLor.NewZalveLor.Scripts.Controllers;
using ZalveLor;

namespace ZalveLor
{
    public class CanPerformSpecialMove : PlayerStateAction {
        public FsmOwnerDefault target;
        public SpecialMovesManager.SpecialMoveType move;
        public FsmEvent canEvent;
        public FsmEvent cannotEvent;

        private PlayerController _target;


        public override void OnEnter()
        {
            _target = Fsm.GetOwnerDefaultTarget(target).GetComponent<PlayerController>();

            SpecialMovesFsmCtrl specialCtrl = _target.SpecialMovesCtrl;

            if (specialCtrl == null) {
                Logger.Log(Channel.Instance, Priority.Warning, LogTag + "Target has no SpecialMovesFsmCtrl attached");
                Finish();
                return;
            }

            bool specialMoveUnlocked = specialCtrl.IsSpecialMoveUnlocked(move);

            Fsm.Event(specialMoveUnlocked ? canEvent : cannotEvent);
        }
    }
}
