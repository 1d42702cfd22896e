/*
 * On entry, sends one of two events depending on the owner's BarrelProperties.IsHorizontal. If the
 * component or either event is missing, no event is sent.
 */
using HutongGames.PlayMaker;
using UnityEngine;

public class CheckBarrelHorizontal : FsmStateAction
{
    public FsmEvent eventIfHorizontal;
    public FsmEvent eventIfVertical;

    public override void OnEnter()
    {
        BarrelProperties barrelProp = Owner.GetComponent<BarrelProperties>();
    
        if (barrelProp != null && eventIfHorizontal != null && eventIfVertical != null)
        {
            if (barrelProp.IsHorizontal)
            {
                Fsm.Event(eventIfHorizontal);
            }
            else
            {
                Fsm.Event(eventIfVertical);
            }
        }
    }
}
