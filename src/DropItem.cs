/*
 * Once on enter, has the player's ItemSlot, if one exists, drop its item with false as the
 * argument, then finishes.
 */
using ZalveLor;
using ZalveLor.Player;
using HutongGames.PlayMaker;
using UnityEngine;

[ActionCategory("ZalveLor/Player")]
public class DropItem : PlayerStateAction {

	public DropItem()
	{
	}

	public override void OnEnter()
	{
		var item = playerCtrl.GetComponentInChildren<ItemSlot>();
		if(item != null)
			item.dropItem(false);
		Finish();
	}
}
