/*
 * Moves the owner onto the chosen layer while the state is active, saving the previous layer in
 * lastLayer and restoring it on exit.
 */
using HutongGames.PlayMaker;

[ActionCategory("ZalveLor")]
public class SetLayer : PlayerStateAction
{
    [UIHint(UIHint.Layer)]
    public FsmInt layer;

    private int lastLayer;

    public override void OnEnter()
    {
        lastLayer = Owner.layer;
        Owner.layer = layer.Value;
    }

    public override void OnExit()
    {
        Owner.layer = lastLayer;
    }
}
