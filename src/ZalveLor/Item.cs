using UnityEngine;

namespace ZalveLor
{
	/// <summary>
	/// Item class script. Used as the base class for all items.
	/// </summary>
	[RequireComponent (typeof(AudioSource))]
	public class Item : MonoBehaviour
	{
		/// <summary>
		/// Pick sound.
		/// </summary>
		/// <value>The pick sound.</value>
		private AudioSource _pickAudio;

		/// <summary>
		/// Awake is called when the script instance is being loaded.
		/// </summary>
		private void Awake()
		{
			// Get components
			this._pickAudio = this.GetComponent<AudioSource>();
		}
	
		/// <summary>
		/// Do something when this item is picked.
		/// </summary>
		/// <param name="player">Player who is picking up this item.</param>
		public virtual void Pick(PlayerController player)
		{
			// Play popup sound
			if (this._pickAudio != null)
			{
				// Needs Awake to have run first. Pick called before Awake plays nothing.
				this._pickAudio.Play();
			}
		}
	}
}
