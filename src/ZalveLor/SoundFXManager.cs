using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Audio;

namespace ZalveLor
{
	public class SoundFXManager : BaseBehaviour
	{
		[Serializable]
		public class SoundFXReference
		{
			public string id;
			public AudioClip audio;
		}

		public AudioMixerGroup defaultSfxGroup;

		public SoundFXReference[] references;

		/// <summary>
		/// Returns the sound with the given id.
		/// </summary>
		/// <param name="id">The id of the sound to return.</param>
		/// <returns>The sound with the given id, NULL if it does not exist.</returns>
		public AudioClip GetSound(string id)
		{
			// SingleOrDefault throws if two references share this id, so ids must be unique; an
			// unknown id yields null rather than an exception.
			var result = references.SingleOrDefault(sound => sound.id == id);
			return (result != null) ? result.audio : null;
		}
	}
}
