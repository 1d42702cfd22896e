using ZalveLor.Player;
using UnityEngine;

namespace ZalveLor
{
	/// <summary>
	/// Collectable item class script. Used as the base class for all collectable items.
	/// </summary>
	public class CollectableItem : Item
	{
	    /// <summary>
	    /// Gets the player that owns this item
	    /// </summary>
	    public PlayerController OwnerPlayer
	    {
            get
            {
                // Null when the item isn't under any ItemSlot, for example after being dropped
                // into the world.
                var itemSlot = this.gameObject.GetComponentInParent<ItemSlot>();
                return itemSlot != null ? itemSlot.playerCtrl : null;
            }
	    }
        
		/// <summary>
		/// Represents the item ID.
		/// </summary>
		public string id;
		
		/// <summary>
		/// The item mesh GameObject.
		/// </summary>
		public GameObject mesh;
		
		/// <summary>
		/// The item indicator GameObject.
		/// </summary>
		public GameObject indicator;
		
		/// <summary>
		/// Pick the current item.
		/// </summary>
		/// <param name="player">Player</param>
		public override void Pick(PlayerController player)
		{
			// Don't forget to play the sound
			base.Pick(player);

			// Disable mesh and show indicator above player
			this.mesh.SetActive(false);
			// Assumes mesh and indicator are both assigned. Either one being null throws.
			this.indicator.SetActive(true);
		}
		
		/// <summary>
		/// Drops the current item.
		/// </summary>
		/// <param name="player">Player.</param>
		public virtual void Drop(PlayerController player)
		{
			// Enable mesh and hide indicator
			this.mesh.SetActive(true);
			this.indicator.SetActive(false);
		}
	}
}
