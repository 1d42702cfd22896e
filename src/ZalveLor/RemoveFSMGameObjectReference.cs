namespace ZalveLor
{
    /// <summary>
    /// Removes an fsm gameobject reference from the player controller
    /// The name of the variable is used as key.
    /// </summary>
    public class RemoveFSMGameObjectReference : PlayerStateAction
    {
        public HutongGames.PlayMaker.FsmGameObject variable;

        public override void OnEnter()
        {
            playerCtrl.RemoveStateMachineReference(variable.Name);
        }
    }
}
