/*
 * Each update writes a 2D steering value toward a spot minDistance from the target on the owner's
 * side. The x part comes from the horizontal distance and the second part from the depth (z)
 * distance, and the larger part is scaled to magnitude 1.
 */
using UnityEngine;
using HutongGames.PlayMaker;

[ActionCategory("ZalveLor")]
public class GetDirectionTo : PlayerStateAction
{
    public FsmGameObject target;
    public FsmFloat minDistance;
    public FsmVector2 distanceMargin;
    public FsmVector2 direction;

    private PlayerController targetPlayer
    {
        get
        {
            return target.Value.GetComponent<PlayerController>();
        }
    }

    public override void Reset()
    {
        direction = null;
    }

    public override void OnUpdate()
    {
        // This is true when the target is left of the owner, and the offset then points right,
        // back toward the owner.
        bool isTargetInRightDirection = targetPlayer.transform.position.x < playerCtrl.transform.position.x;

        var dis = minDistance.Value * (isTargetInRightDirection ? Vector3.right : Vector3.left);

        var t = targetPlayer.transform.position + dis;

        var player = playerCtrl.transform.position;

        var distanceFromPlayer = t - player;

        float mult = isTargetInRightDirection ? -1 : 1;
        
        // x is kept only while the owner is still beyond that spot; e.g. owner at 0, target at -5
        // and minDistance 2 give a spot at -3 and x = -3.
        var x = distanceFromPlayer.x * mult > 0 ? distanceFromPlayer.x : 0f;
        var z = Mathf.Abs(distanceFromPlayer.z) > distanceMargin.Value.y ? distanceFromPlayer.z : 0f;

        var xAbs = Mathf.Abs(x);
        var zAbs = Mathf.Abs(z);

        // Dividing by the larger magnitude turns (-3, 1) into (-1, 0.33); when both parts are 0,
        // 1/0 gives infinity, which is replaced by 1, leaving a zero vector.
        mult = xAbs > zAbs ? (1/xAbs) : (1/zAbs);
        mult = float.IsInfinity(mult) ? 1 : Mathf.Abs(mult);

        direction.Value = mult * new Vector3(x, z);
    }
}
