using UnityEngine;

namespace ZalveLor
{
	/// <summary>
	/// Combo manager class script. Used to manage melee combos.
	/// </summary>
	public class ComboSequenceManager : BaseBehaviour
	{
		/// <summary>
		/// Represents a combo state.
		/// </summary>
		public enum ComboState
		{
			Started,
			Going,
			Ended
		}

		/// <summary>
		/// Represents a combo name.
		/// </summary>
		public enum ComboName
		{
			Punch,
			Down,
			Back
		}
		
		/// <summary>
		/// Stores combo data
		/// </summary>
		public class ComboSequenceElement
		{
			/// <summary>
			/// The name of the combo.
			/// </summary>
			public ComboName name;

			/// <summary>
			/// The state of the combo.
			/// </summary>
			public ComboState state;
		}

		/// <summary>
		/// Combo coin reward.
		/// </summary>
		public int currentCoinReward;

		/// <summary>
		/// Combo adrenaline reward.
		/// </summary>
		public float currentAdrenalineReward;

		/// <summary>
		/// Increases the current coin reward.
		/// </summary>
		/// <param name="coins">Additional coins amount</param>
		public void IncreaseCurrentCoinReward(int coins)
		{
			// The reward builds up until ResetCoins is called. No clamp is applied, so large sums
			// can overflow the int.
			this.currentCoinReward += coins;
		}

		/// <summary>
		/// Increases the current adrenaline reward.
		/// </summary>
		/// <param name="adrenaline">Additional adrenaline amount.</param>
		public void IncreaseCurrentAdrenalineReward(float adrenaline)
		{
			this.currentAdrenalineReward += adrenaline;
		}

		/// <summary>
		/// Resets the coins.
		/// </summary>
		public void ResetCoins()
		{
			this.currentCoinReward = 0;
		}

		/// <summary>
		/// Resets the adrenaline.
		/// </summary>
		public void ResetAdrenaline()
		{
			this.currentAdrenalineReward = 0;
		}
	}
}
