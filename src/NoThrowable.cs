/*
 * While its state is active, moves the owner to the NoThrowable layer and disables the collider of
 * every HitCollider under the player. On exit it restores the saved layer and re-enables those
 * same colliders.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using ZalveLor;

[ActionCategory("ZalveLor")]
public class NoThrowable : PlayerStateAction
{
	private int lastLayer;

    private HitCollider[] hitControllers;
	public override void OnEnter() 
	{
		if (Owner.layer != Layers.Player) {
            Debug.Log (LogTag + "The player is not in Player layer now");
		}
        // The current layer is saved even when it isn't Player, so OnExit puts back whatever layer
        // was there.
        lastLayer = Owner.layer;

        Owner.layer = Layers.NoThrowable;

        // The array is kept so that OnExit re-enables exactly the colliders that were disabled
        // here.
        hitControllers = playerCtrl.GetComponentsInChildren<HitCollider> ();

        foreach (var hit in hitControllers) {
            hit.GetComponent<Collider>().enabled = false;
        }
	}

    public override void OnExit()
    {
        Owner.layer = lastLayer;
		foreach (var hit in hitControllers) {
			hit.GetComponent<Collider>().enabled = true;
		}
    }
}
