/*
 * Plays the fight message's Show animation and its sounds whenever any SpawnWavesManager found on
 * enable raises WavesStarted. OnDisable unsubscribes from the same cached array, so managers
 * created after enabling are never heard.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ZalveLor {
	[RequireComponent( typeof( Animator ) )]
	public class FightMessageCtrl : BaseBehaviour {

		static readonly int Show = Animator.StringToHash( "Show" );

		public string showMessageSound;
		public string[] additionalSounds;

		SpawnWavesManager[] _waves;
		Animator _anim;
		SoundFXManager _sfxm;
		AudioManager _am;

		void OnEnable() {
			_anim = GetComponent<Animator>();
			_sfxm = FindObjectOfType<SoundFXManager>();
			_am = FindObjectOfType<AudioManager>();

			_waves = FindObjectsOfType<SpawnWavesManager>();
			foreach( SpawnWavesManager manager in _waves ) {
				manager.WavesStarted += OnWavesStarted;
			}
		}

		void OnDisable() {
			foreach( SpawnWavesManager manager in _waves ) {
				manager.WavesStarted -= OnWavesStarted;
			}
		}

		void OnWavesStarted( object sender, System.EventArgs e ) {
			ShowMessage();
		}

		void ShowMessage() {
			_anim.ResetTrigger( Show );
			_anim.SetTrigger( Show );

			// All clips are looked up before any plays; then the main clip and each additional
			// clip are played in list order in the same frame.
			AudioClip showClip = _sfxm.GetSound( showMessageSound );

			List<AudioClip> additionalClips = new List<AudioClip>();
			foreach( string clip in additionalSounds ) {
				AudioClip additionalClip = _sfxm.GetSound( clip );
				additionalClips.Add( additionalClip );
			}

			_am.Play( showClip );
			foreach( var additionalClip in additionalClips ) {
				_am.Play( additionalClip );
			}
		}
	}
}
