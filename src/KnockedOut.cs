/*
 * Marks the player knocked out for the state's duration, optionally moving the owner to the
 * transparent layer and switching off hit-collider colliders. With setUnhittable every child
 * HitCollider is disabled; otherwise only the FrontLower and BackUpper ones are. OnEnter stores
 * the disabled set and the previous layer so OnExit can restore them.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using System.Linq;

[ActionCategoryAttribute("ZalveLor")]
public class KnockedOut : PlayerStateAction
{
    public FsmBool setUnhittable;
    public FsmBool setTransparentLayer;

    /// <summary>
    /// Layer held before entry; it is only written and restored when setTransparentLayer is set.
    /// </summary>
    private int lastLayer;

    private ZalveLor.HitCollider[] hitControllers;

    public override void OnEnter()
    {
        playerCtrl.knockedOut = true;

        if (setTransparentLayer.Value)
        {
            lastLayer = Owner.layer;
            Owner.layer = ZalveLor.Layers.Transparent;
        }

        if (setUnhittable.Value)
        {
            hitControllers = playerCtrl.GetComponentsInChildren<ZalveLor.HitCollider>();
            foreach (var hc in hitControllers)
            {
                hc.GetComponent<Collider>().enabled = false;
            }
        }
        else
        {
            hitControllers = playerCtrl.
                GetComponentsInChildren<ZalveLor.HitCollider>().
                Where(hc => hc.position == ZalveLor.HitCollider.Position.FrontLower ||
                            hc.position == ZalveLor.HitCollider.Position.BackUpper).
                ToArray();
            foreach (var hc in hitControllers)
            {
                hc.GetComponent<Collider>().enabled = false;
            }
        }
    }

    public override void OnExit()
    {
        playerCtrl.knockedOut = false;

        if (setTransparentLayer.Value)
        {
            Owner.layer = lastLayer;
        }

        // Re-enables exactly the colliders stored in OnEnter, whichever filter chose them.
        foreach (var hc in hitControllers)
        {
            hc.GetComponent<Collider>().enabled = true;
        }
    }
}
