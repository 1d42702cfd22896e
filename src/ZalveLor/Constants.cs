using UnityEngine;

/// <summary>
/// Collection of constant variables
/// </summary>
namespace ZalveLor
{
	/// <summary>
	/// Shared constant values used by the game.
	/// </summary>
	public class Constants
	{
		/// <summary>
		/// Const variables relative to sound effects
		/// To send to the setFloat methods on the audio
		/// mixers
		/// </summary>
		public const float LOWPASS_UISCENE = 500f;

		/// <summary>
		/// Low-pass cutoff for normal play, against LOWPASS_UISCENE for UI scenes.
		/// </summary>
		public const float LOWPASS_NORMAL = 22000f;
		/// <summary>
		/// Default time for the pitch fade.
		/// </summary>
		public const float PITCH_FADE_DEFAULT_TIME = 0.7f;

		/// <summary>
		/// Singleton named checkpoints
		/// </summary>
		public const string DEFAULT_CHECKPOINT_ID = "Default";
	}
}
