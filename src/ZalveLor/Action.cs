/*
 * Starts the named action on the player's ActionCtrl when the FSM state is entered and ends the
 * same name when the state is left.
 */
using HutongGames.PlayMaker;

namespace ZalveLor
{
    [ActionCategory("ZalveLor")]
    public class Action : PlayerStateAction
    {
        public FsmString actionName;

        private ActionCtrl actionCtrl;

        public override void OnEnter()
        {
            actionCtrl = playerCtrl.GetComponentInChildren<ActionCtrl>();
            actionCtrl.startAction(actionName.Value);
        }

        public override void OnExit()
        {
            actionCtrl.endAction(actionName.Value);
        }
    }
}
