/*
 * On entering, sets variable to the game object the player controller returns for a state-machine
 * reference named like the variable itself.
 */
using HutongGames.PlayMaker;

// ReSharper disable once CheckNamespace
namespace ZalveLor
{
    public class GetFSMGameObjectReference : PlayerStateAction
    {
        public FsmGameObject variable;
        public override void OnEnter()
        {
            variable.Value = playerCtrl.GetStateMachineReference(variable.Name);
        }
    }
}
