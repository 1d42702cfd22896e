/*
 * On entering, stores the vector from point to the owner, then finishes at once. The vector is
 * optionally scaled to unit length and then optionally negated, so that it points from the owner
 * toward point.
 */
using HutongGames.PlayMaker;
using UnityEngine;

[ActionCategory("ZalveLor")]
public class GetDistanceFromPoint : PlayerStateAction
{
    public FsmVector3 point;
    public FsmVector3 distance;
    public FsmBool normalized;
    public FsmBool inverted;

    public override void Reset()
    {
        point = Vector3.zero;
        distance = null;
        normalized = false;
        inverted = false;
    }

    public override void OnEnter()
    {
        var dist = this.Owner.transform.position - this.point.Value;
        if (this.normalized.Value)
        {
            dist = dist.normalized;
        }
        if (this.inverted.Value)
        {
            dist = -dist;
        }
        this.distance.Value = dist;
        this.Finish();
    }
}
