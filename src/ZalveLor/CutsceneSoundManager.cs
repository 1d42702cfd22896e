using System;
using System.Linq;
using UnityEngine;

namespace ZalveLor
{
	/// <summary>
	/// Cutscene sound manager class script. Used to manage soundtracks during cutscene with FullscreenFader.
	/// </summary>
	[RequireComponent(typeof(AudioSource))]
	public class CutsceneSoundManager : BaseBehaviour
	{
		[Serializable]
		public class Soundtrack
		{
			/// <summary>
			/// Soundtrack identifier.
			/// </summary>
			public string id;
			
			/// <summary>
			/// Audio clip.
			/// </summary>
			public AudioClip clip;
		
			/// <summary>
			/// Should it be looped or not.
			/// </summary>
			public bool loop;

			/// <summary>
			/// Volume of the sound.
			/// </summary>
			[Range(0.0f, 1.0f)]
			public float volume = 1.0f;
		}

		/// <summary>
		/// List of soundtracks.
		/// </summary>
		public Soundtrack[] soundtracks;

		/// <summary>
		/// Main audio component.
		/// </summary>
		private AudioSource _mainAudio;

		/// <summary>
		/// Awake is called when the script instance is being loaded.
		/// </summary>
		private void Awake()
		{
			// Get components
			this._mainAudio = this.GetComponent<AudioSource>();
		}
		
		/// <summary>
		/// Plays the soundtrack.
		/// </summary>
		/// <param name="trackId">Soundtrack identifier.</param>
		/// <param name="startTimestamp">Start timestamp.</param>
		public void PlayTrack(string trackId, float? startTimestamp = null)
		{
			// Get soundtrack
			Soundtrack track = this.soundtracks.SingleOrDefault(t => t.id == trackId);
			// SingleOrDefault throws if two soundtracks share the same id, so ids must be unique.
			if (track == null)
			{
				Debug.LogError(LogTag + "Soundtrack with id " + trackId + " does not exist.");
				return;
			}

			// Set soundtrack
			this._mainAudio.clip = track.clip;
			this._mainAudio.loop = track.loop;
			this._mainAudio.volume = track.volume;
			// With no timestamp, the source keeps its previous time value.
			if (startTimestamp.HasValue)
			{
				this._mainAudio.time = startTimestamp.Value;
			}

			// Start playing
			this._mainAudio.Play();
		}
	}
}
