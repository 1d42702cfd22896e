/*
 * Marks the owner's PlayerController as dead and as having entered its final death state, then
 * finishes in the same frame.
 */
using HutongGames.PlayMaker;

[ActionCategory("ZalveLor/PlayerCtrl")]
public class Dead : PlayerStateAction
{
    [CheckForComponent(typeof(PlayerController))] 
    public FsmOwnerDefault player;

    public Dead()
    {

    }

    public override void OnEnter()
    {
        var p = Fsm.GetOwnerDefaultTarget(player).GetComponent<PlayerController>();

        p.enteredFinalDeathState = true;
        p.dead = true;

        Finish ();
    }
}
