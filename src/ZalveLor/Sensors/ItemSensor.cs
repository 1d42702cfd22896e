/*
 * Raises ItemSense each time a collider whose object has an Item component enters the trigger.
 * There is no exit event and no record of items already sensed, so an item that re-enters is
 * reported again.
 */
using System;
using UnityEngine;

namespace ZalveLor.Sensors
{
    public class ItemSenseEventArgs : EventArgs
    {
        public Item item;
    }

    [RequireComponent(typeof(Collider))]
    public class ItemSensor : MonoBehaviour
    {
        public event EventHandler<ItemSenseEventArgs> ItemSense;

        public bool debug;

        private void OnTriggerEnter(Collider other)
        {
            Item item = other.GetComponent<Item>();
            if (item != null)
            {
                if (debug)
                {
                    Debug.Log(string.Format("{0} - ItemSensor - Sensed {1}", name, item.name));
                }

                // Raised only when there are subscribers; the debug log above runs regardless.
                if (ItemSense != null)
                    ItemSense(this, new ItemSenseEventArgs
                    {
                        item = item
                    });
            }
        }
    }
}
