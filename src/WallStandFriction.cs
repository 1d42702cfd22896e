/*
 * Each frame writes a horizontal vector that points opposite the facing direction. Its length
 * scales from bias up to max with how far the horizontal input points opposite the facing
 * direction.
 */
using UnityEngine;

[HutongGames.PlayMaker.ActionCategory("ZalveLor")]
public class WallStandFriction : PlayerStateAction
{
    public HutongGames.PlayMaker.FsmVector3 vector;
    public HutongGames.PlayMaker.FsmFloat bias;
    public HutongGames.PlayMaker.FsmFloat max;

    public override void Reset()
    {
        vector = null;
        bias = 0;
        max = 0;
    }

    public override void OnEnter()
    {
        base.OnEnter();
        setFriction();
    }

    public override void OnUpdate()
    {
        base.OnUpdate();
        setFriction();
    }

    private void setFriction()
    {
        var isLeft = !playerCtrl.facingRight;
        var inp = playerCtrl.inputCtrl.getInput(InputManager.InputAction.MoveHorizontal);
        var playerInputDir = isLeft ? inp : -inp;
        var clampedPlayerInputDir = Mathf.Clamp(playerInputDir, 0.0f, 1.0f);
        // Linear blend: with bias 1 and max 5, full input gives 5, half input gives 1 + 4 * 0.5 =
        // 3, and input toward the facing direction clamps to 0 and gives 1.
        var amount = (max.Value - bias.Value) * clampedPlayerInputDir;
        var friction = amount + bias.Value;
        vector.Value = friction * (isLeft ? Vector3.right : Vector3.left);
    }
}
