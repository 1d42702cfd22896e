/*
 * Relays items reported by an ItemSensor: each sensed item is picked for the parent player, then
 * re-raised as ItemPick for listeners such as ItemSlot. The subscription follows the component's
 * enabled state, so a disabled picker ignores sensed items.
 */
using System;
using ZalveLor.Conditions;
using ZalveLor.Sensors;
using UnityEngine;

namespace ZalveLor.Player
{

    public class ItemEventArgs : EventArgs
    {
        public Item item;
    }
    
    [RequireComponent(typeof(Collider))]
    public class ItemPicker : MonoBehaviour
    {
        public event EventHandler<ItemEventArgs> ItemPick;

        public ItemSensor itemSensor;
        public bool debug;

        private PlayerController playerCtrl;

        private void Awake()
        {
            playerCtrl = GetComponentInParent<PlayerController>();
        }

        private void OnEnable()
        {
            // itemSensor must be assigned before enabling, or this throws.
            itemSensor.ItemSense += onItemSense;
        }

        private void OnDisable()
        {
            itemSensor.ItemSense -= onItemSense;
        }

        private void onItemSense(object sender, ItemSenseEventArgs e)
        {
            var item = e.item;
            if (debug)
            {
                Debug.Log(string.Format("{0} - ItemSensor - Picked up {1}", playerCtrl.name, item.name));
            }

            // Pick runs before ItemPick, so listeners receive an item already picked.
            item.Pick(playerCtrl);

            if (ItemPick != null)
            {
                ItemPick(this, new ItemEventArgs{item = item});
            }
        }
    }
}
