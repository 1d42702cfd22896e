/*
 * On entry, tells a named FSM on the given barrel whether the barrel is lying or standing. It
 * sends EventIfLaying when BarrelProperties.IsHorizontal is true and EventIfStanding otherwise.
 */
using HutongGames.PlayMaker;
using UnityEngine;

public class CheckBarrelRotation : FsmStateAction
{
    public FsmGameObject Barrel;
    
    public FsmString EventIfStanding = "CHANGE_THIS";
    public FsmString EventIfLaying = "CHANGE_THIS";
    public FsmString TargetFsmName = "CHANGE_THIS";
    
    public override void OnEnter()
    {
        CheckRotation();
        
    }

    private void CheckRotation()
    {
        if (Barrel.Value != null && Barrel != null)
        {
            BarrelProperties barrelProperties = Barrel.Value.GetComponent<BarrelProperties>();
            if (barrelProperties != null)
            {
                // The event is sent by name to the barrel's own FSM, not through this action's
                // FSM.
                PlayMakerFSM targetFsm = PlayMakerFSM.FindFsmOnGameObject(Barrel.Value, TargetFsmName.Value);

                string whichEvent = string.Empty;

                whichEvent = barrelProperties.IsHorizontal ? EventIfLaying.Value : EventIfStanding.Value;
                
                targetFsm.SendEvent(whichEvent);
            }
        }
    }
    
}
