/*
 * Holds one CollectableItem for a player. Items arrive through the ItemPicker's ItemPick event or
 * a preassigned field; setItem parents the item to the slot, makes its body kinematic and disables
 * its collider. dropItem reverses this, raises ItemDrop, calls the item's Drop, then either
 * destroys it or empties the slot.
 */
using System;
using UnityEngine;

namespace ZalveLor.Player
{
    public class CollectableItemEventArgs : EventArgs
    {
        public CollectableItem item;
    }

    public class ItemSlot : MonoBehaviour
    {
        public PlayerController playerCtrl { get; private set; }
        public event EventHandler<CollectableItemEventArgs> ItemPick;
        public event EventHandler<CollectableItemEventArgs> ItemDrop;

        public CollectableItem item;
        public float dropImpulse = 1;

        private const float COLLIDER_ENABLE_DELAY = 1f;

        private ItemPicker _itemSensor;

        private void Reset()
        {
            item = null;
        }

        private void Awake()
        {
            playerCtrl = GetComponentInParent<PlayerController>();
            // Searched from the player root; may be null, which the enable handlers check.
            _itemSensor = playerCtrl.GetComponentInChildren<ItemPicker>();
        }

        private void OnEnable()
        {
            if (_itemSensor != null)
            {
                _itemSensor.ItemPick += onItemPick;
            }

            // A preassigned item with no owner is attached on enable with its mesh hidden and
            // indicator shown.
            if (item != null && item.OwnerPlayer == null)
            {
                item.mesh.SetActive(false);
                item.indicator.SetActive(true);

                setItem(item);
            }
        }

        private void OnDisable()
        {
            if (_itemSensor != null)
            {
                _itemSensor.ItemPick -= onItemPick;
            }
        }

        /// <summary>
        /// The item needs a Rigidbody and a Collider; both are fetched without null checks.
        /// </summary>
        public void setItem(CollectableItem item)
        {
            item.transform.parent = transform;
            item.transform.position = transform.position;
            this.item = item;

            var rbody = item.GetComponent<Rigidbody>();
            // Kinematic so the item follows the slot's transform instead of simulating physics.
            rbody.isKinematic = true;

            var collider = this.item.GetComponent<Collider>();
            collider.enabled = false;

            if (ItemPick != null)
            {
                ItemPick(this, new CollectableItemEventArgs { item = item });
            }
        }

        public void dropItem(bool alsoDestroy = false)
        {
            if (item != null)
            {
                item.transform.parent = null;
                var rbody = item.GetComponent<Rigidbody>();
                rbody.isKinematic = false;

                var collider = item.GetComponent<Collider>();
                collider.enabled = true;
                // Raised before Drop and before the field is cleared, so listeners still see the
                // item.
                if (ItemDrop != null)
                {
                    ItemDrop(this, new CollectableItemEventArgs { item = item });
                }

                item.Drop(playerCtrl);

                // With alsoDestroy the game object is destroyed; otherwise only the slot reference
                // is cleared.
                if (alsoDestroy)
                {
                    Destroy(item.gameObject);
                } else
                {
                    item = null;
                }
            }
        }

        private void onItemPick(object sender, ItemEventArgs args)
        {
            var item = args.item;
            // Non-collectable items are ignored.
            if (item is CollectableItem)
            {
                setItem(item as CollectableItem);
            }
        }
    }
}
