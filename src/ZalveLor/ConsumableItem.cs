using ZalveLor.Player;

namespace ZalveLor
{
	/// <summary>
	/// Consumable item class script. Used as the base class for all consumable items, ie. health pickups.
	/// </summary>
	public class ConsumableItem : Item
	{
		/// <summary>
		/// Do something on pick event.
		/// </summary>
		/// <param name="player">Player.</param>
		public override void Pick(PlayerController player)
		{
			// Only plays the pick sound. Subclasses add the effect.
			base.Pick(player);
		}
	}
}
