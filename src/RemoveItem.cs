/*
 * Takes the item held in the player's ItemSlot, drops it from the slot, returns its GameObject to
 * the pool named Everything, and finishes.
 */
using UnityEngine;
using ZalveLor;
using ZalveLor.Player;

[HutongGames.PlayMaker.ActionCategory("ZalveLor/Gate")]
public class RemoveItem : HutongGames.PlayMaker.FsmStateAction
{
    [HutongGames.PlayMaker.CheckForComponent(typeof(PlayerController))]
    public HutongGames.PlayMaker.FsmOwnerDefault player;

    public override void OnEnter()
    {
        PlayerController playerController = Fsm.GetOwnerDefaultTarget(player).GetComponent<PlayerController>();

        ItemSlot inventory = playerController.GetComponentInChildren<ItemSlot>();
        // Captured first because the pool release below still needs the object after the slot has
        // dropped it.
        CollectableItem item = inventory.item;
        inventory.dropItem(false);
        PoolManager.release(item.gameObject, "Everything");

        Finish();
    }
}
