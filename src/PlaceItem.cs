/*
 * Takes the item held in the player's ItemSlot and drops it. It then makes the item kinematic,
 * turns its collider off, moves it to the target's position and can reparent it, then finishes at
 * once.
 */
using ZalveLor;
using ZalveLor.Player;
using HutongGames.PlayMaker;
using UnityEngine;

[ActionCategory("ZalveLor/Gate")]
public class PlaceItem:FsmStateAction
{
	[CheckForComponent(typeof(PlayerController))]
	public FsmOwnerDefault player;
	
	public FsmGameObject target;
	public FsmBool parent;

	public override void Reset()
	{
		target = null;
		parent = true;
	}

	public override void OnEnter()
	{
		PlayerController actorCtrl = Fsm.GetOwnerDefaultTarget(player).GetComponent<PlayerController>();
		ItemSlot slot = actorCtrl.GetComponentInChildren<ItemSlot>();
		// Captured before dropItem runs, so the item stays reachable whatever the drop does to the
		// slot.
		CollectableItem item = slot.item;
		slot.dropItem(false);

		Rigidbody rb = item.GetComponent<Rigidbody>();
		rb.isKinematic = true;
		Collider col = item.GetComponent<Collider>();
		col.enabled = false;

		item.transform.position = target.Value.transform.position;

		if(parent.Value)
			item.transform.parent = target.Value.transform.parent;

		Finish();
	}
}
