/*
 * Each update steers the AI owner toward its current target lock. It writes a 2D value whose x
 * comes from the horizontal distance and whose second part comes from the depth (z) distance, with
 * the larger part scaled to ±1. The value is zero when there is no lock or no locked player.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using ZalveLor;

[ActionCategory("ZalveLor")]
public class GetDirectionToTarget : AIPlayerStateAction
{
    public FsmVector2 distanceMargin;
    public FsmFloat offset;
    
    [UIHint(UIHint.Variable)]
    public FsmVector2 direction;

    TargetLock targetLock
    {
        get
        {
            return aiTargetCtrl.currTarget;
        }
    }

    Vector3 targetPosition
    {
        get
        {
            var targetPlayer = targetLock.targetPlayer;
            float xDistance = targetLock.transform.position.x - targetPlayer.transform.position.x;
            // The offset moves the aim point further along x on the side of the lock's player
            // where the lock sits; e.g. lock at x 4, player at 2 and offset 1 give x 5.
            float xOffset = xDistance > 0 ? offset.Value : -offset.Value;

            return targetLock.transform.position + xOffset * Vector3.right;
        }
    }

    public override void Reset()
    {
        direction = null;
        distanceMargin = Vector2.zero;
        offset = 0f;
    }

    public override void OnUpdate()
    {
        if (targetLock == null || targetLock.targetPlayer == null)
        {
            direction.Value = Vector2.zero;
            return;
        }

        var target = targetPosition;
        var player = playerCtrl.transform.position;

        var distanceFromPlayer = target - player;
        
        // Parts inside the margin are zeroed, with x checked against margin x and z checked
        // against margin y.
        var x = Mathf.Abs(distanceFromPlayer.x) > distanceMargin.Value.x ? distanceFromPlayer.x : 0f;
        var z = Mathf.Abs(distanceFromPlayer.z) > distanceMargin.Value.y ? distanceFromPlayer.z : 0f;

        var xAbs = Mathf.Abs(x);
        var zAbs = Mathf.Abs(z);
        
        // E.g. a distance of (4, -1) becomes (1, -0.25); if both parts were zeroed, 1/0 gives
        // infinity, mult becomes 1 and the output is zero.
        float mult = xAbs > zAbs ? (1/xAbs) : (1/zAbs);
        mult = float.IsInfinity(mult) ? 1 : mult;

        direction.Value =  mult * new Vector2(x, z);
    }
}
