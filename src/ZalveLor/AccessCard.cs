using UnityEngine;

namespace ZalveLor
{
	/// <summary>
	/// Access card class script. Used by the player to logically represent the status of a card.
	/// </summary>
	public class AccessCard : CollectableItem
	{
		/// <summary>
		/// The card identifier.
		/// </summary>
		public string cardId = "AccessCard";
	}
}
