/*
 * Looks up the MenuManager on the FSM's own GameObject on entry; the per-frame update does
 * nothing.
 */
using UnityEngine;
using HutongGames.PlayMaker;

[ActionCategory("ZalveLor")]
public class MenuListener : PlayerStateAction
{
    MenuManager menuManager;
    float axisThreshold = 0.2f;

    public override void OnEnter()
    {
        menuManager = Fsm.GameObject.GetComponent<MenuManager>();
    }

    public override void OnUpdate()
    {

    }
}
