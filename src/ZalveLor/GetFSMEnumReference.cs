/*
 * On entering, fills variable with the enum value the player controller returns for that
 * variable's own name.
 */
using HutongGames.PlayMaker;

namespace ZalveLor
{
    public class GetFSMEnumReference : PlayerStateAction
    {
        public FsmEnum variable;
        public override void OnEnter()
        {
            variable.Value = playerCtrl.GetStateMachineEnumReference(variable.Name);
        }
    }
}
