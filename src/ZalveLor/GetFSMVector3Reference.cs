/*
 * On entering, fills storeValue with the Vector3 the player controller returns for storeValue's
 * own variable name.
 */
using HutongGames.PlayMaker;

namespace ZalveLor
{
    public class GetFSMVector3Reference : PlayerStateAction
    {
        public FsmVector3 storeValue;
  
        public override void OnEnter()
        {
            storeValue.Value = playerCtrl.GetStateMachineVector3Reference(storeValue.Name);
        }
    }
}
