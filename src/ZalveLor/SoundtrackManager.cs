/*
 * Chooses and plays the background music for the active scene through the one AudioSource on this
 * object. Awake looks for a soundtrack whose defaultForLevel or alsoDefaultFor scene name matches
 * the active scene, and for most scenes starts it at once, sometimes from a saved position. On the
 * first level of a first run, the matched track is held back until Update sees any button press.
 * PlayTrack raises SoundtrackStarted and then runs DoPlayTrack, which sets pitch, clip, loop,
 * start time and mixer group. DoPlayTrack can also queue a follow-up track after the clip's
 * length.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ZalveLor.SaveGame;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;

namespace ZalveLor
{
	[RequireComponent(typeof(AudioSource))]
	public class SoundtrackManager : BaseBehaviour
	{
		[Serializable]
		public class Soundtrack
		{
			public string id;
			public AudioClip clip;
			public bool loop;
			public Level defaultForLevel;
			public Level[] alsoDefaultFor;

			[Range(0, 1)]
			public float volume = 1.0f;

			public string trackName;
			public string trackAuthor;
		}

		public string playTrackOnAwake;
		public AudioMixerGroup defaultMixerChannel;

		public float volumeFadeDuration;

		public Soundtrack[] soundtracks;

		/// <summary>
		/// _awoken belongs to each object, so every manager that wakes assigns itself here, and the
		/// last one to wake stays as Instance.
		/// </summary>
		public static SoundtrackManager Instance { get; private set; }

		public AudioSource AudioSource => _mainAudio;

		private bool _awoken = false;
		private AudioSource _mainAudio;
		private PlayersManager _pm;
		private string _currentTrack;

		private bool _levelStarted;

		private Soundtrack _firstLevelTrack;
		/// <summary>
		/// Cached in Awake so Update can check it every frame without asking Utilities again.
		/// </summary>
		bool _isFirstRun;

		/// <summary>
		/// The scene's matched track, which PlayDefaultLevelTrack plays. It stays unset on the
		/// first-run first-level path, because that path breaks before the assignment.
		/// </summary>
		private Soundtrack _currentSelectedTrack;

		public event EventHandler<SoundtrackEventArgs> SoundtrackStarted;

		public class SoundtrackEventArgs : EventArgs
		{
			public Soundtrack soundtrack;
		}

		private void Awake()
		{
			_isFirstRun = Utilities.IsFirstRun();

			_pm = FindObjectOfType<PlayersManager>();
			_mainAudio = GetComponent<AudioSource>();

			if (!_awoken)
			{
				_awoken = true;
				Instance = this;
			}

			foreach (var soundtrack in soundtracks)
			{
				if (soundtrack.defaultForLevel != null)
				{
					string currLevel = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;

					if (soundtrack.defaultForLevel.sceneName == currLevel ||
					    (soundtrack.alsoDefaultFor.Select(d => d.sceneName)).Contains(currLevel))
					{
						// The track is stored without being played, and the scan stops; Update
						// starts it on the first button press.
						if (_isFirstRun && Utilities.IsFirstLevel())
						{
							_firstLevelTrack = soundtrack;
							break;
						}

						_currentSelectedTrack = soundtrack;

						// For these two scenes the track is only recorded, and Awake starts
						// nothing.
						if (currLevel == Scenes.StreetsOfModena_Game)
						{
							break;
						}

						if (currLevel == Scenes.TrainStation_Game)
						{
							break;
						}

						// Continue where the level music track was ended last time the player was in that level
						float? timestamp = null;

						// A null timestamp means the clip plays from its start; a saved song time
						// is only used on LinkRoad or after a death. The death flag is cleared at
						// once, so the next load starts fresh.
						bool playerHasJustDied = SaveGameManager.LoadIdentifier<bool>(SaveGameIdentifier.G_Level_Loaded_Because_Of_Player_Death, false, String.Empty);

						if (currLevel == Scenes.StreetsOfModena_Game || currLevel == Scenes.LinkRoad_Game || playerHasJustDied)
						{
							timestamp = SaveGameManager.LoadStringIdentifier<float>("SongTime_" + currLevel, 0.0f, String.Empty);
							SaveGameManager.SaveIdentifier(SaveGameIdentifier.G_Level_Loaded_Because_Of_Player_Death, false, String.Empty);
						}

						// If nothing is saved, this defaults to true, which keeps the normal
						// pitch.
						bool keepPitchUnchanged = SaveGameManager.LoadIdentifier<bool>(SaveGameIdentifier.G_Keep_Pitch_Unchanged, true, String.Empty);

						PlayTrack(soundtrack.id, timestamp, keepPitchUnchanged);
						break;
					}
				}
			}
		}

		private void Update()
		{
			// Start tutorial level music after any key is pressed
			if (_isFirstRun && Utilities.IsFirstLevel() && !_levelStarted && Rewired.ReInput.players.GetPlayer(0).GetAnyButtonDown())
			{
				_levelStarted = true;
				PlayTrack(_firstLevelTrack.id, null, true);
			}
		}

		[Obsolete("This override of PlayTrack is obsolete, please use the one with the string parameter")]
		public void PlayTrack(AudioClip track, bool loop)
		{
			_mainAudio.clip = track;
			_mainAudio.loop = loop;

			_mainAudio.Play();
		}

		public void FadeOutTrack()
		{
			StartCoroutine(DoFadeOutTrack());
		}

		public void FadeInTrack()
		{
			StartCoroutine(DoFadeInTrack());
		}

		private IEnumerator DoFadeInTrack(bool overrideStartVol = false)
		{
			float startVol = overrideStartVol ? 0.0f : _mainAudio.volume;

			// Mathf.Lerp clamps f to 0..1, so the volume goes no further than startVol and 1.
			yield return Curves.Animate(0.0f, volumeFadeDuration, Curves.GetCurve(Curves.CurveType.Linear), (f) =>
			{
				_mainAudio.volume = Mathf.Lerp(startVol, 1.0f, f);
			});
		}

		private IEnumerator DoFadeOutTrack(bool overrideStartVol = false)
		{
			float startVol = overrideStartVol ? 1.0f : _mainAudio.volume;

			yield return Curves.Animate(0.0f, volumeFadeDuration, Curves.GetCurve(Curves.CurveType.Linear), (f) =>
			{
				_mainAudio.volume = Mathf.Lerp(startVol, 0.0f, f);
			});
		}

		public void PlayDefaultLevelTrack()
		{
			PlayTrack(_currentSelectedTrack.id, null, true);
		}

		public void PlayTrack(string trackId, float? startTimestamp = null, bool keepPitchUnchanged = false,
			string playAdditionalTrackAfter = "", AudioMixerGroup overrideGroup = null)
		{
			// The event is raised only for known ids, and before the coroutine has set up the new
			// clip.
			Soundtrack track = soundtracks.FirstOrDefault(s => s.id == trackId);

			if (track != null)
			{
				SoundtrackStarted?.Invoke(this, new SoundtrackEventArgs() { soundtrack = track });
			}

			StartCoroutine(DoPlayTrack(trackId, startTimestamp, keepPitchUnchanged, playAdditionalTrackAfter,
				overrideGroup));
		}

		private IEnumerator DoPlayTrack(string trackId, float? startTimestamp = null, bool keepPitchUnchanged = false,
			string playAdditionalTrackAfter = "", AudioMixerGroup overrideGroup = null)
		{
			// Currently, trackAfter feature can be only used when playing a new track (e.g. if fade is still in progress, e.g. you can't trackAfter a fading track).
			bool playingTrackAfter = !string.IsNullOrEmpty(playAdditionalTrackAfter);

			// The pitch change happens before the id lookup, so an unknown id still changes it.
			// Unchanged sets the MasterPitch parameter to 1; otherwise AudioManager fades the
			// music pitch toward 0.7.
			if (keepPitchUnchanged)
			{
				AudioManager.Instance.mixer.SetFloat("MasterPitch", 1.0f);
			}
			else
			{
				AudioManager.Instance.FadeInMusicPitch(0.7f);
			}
			
			
			Soundtrack track = soundtracks.SingleOrDefault(t => t.id == trackId);

			if (track == null)
			{
				Debug.LogError($"{LogTag}Soundtrack with id {trackId} does not exist.");
				yield break;
			}

			_mainAudio.clip = track.clip;
			// When a follow-up is queued, looping is turned off so the clip ends instead of
			// repeating.
			_mainAudio.loop = playingTrackAfter ? false : track.loop;
			
			if (startTimestamp != null)
				_mainAudio.time = (float) startTimestamp;

			// Without an override, the output goes back to defaultMixerChannel, so an earlier
			// override does not carry over to the next track.
			if (overrideGroup != null)
				_mainAudio.outputAudioMixerGroup = overrideGroup;
			else
				_mainAudio.outputAudioMixerGroup = defaultMixerChannel;
			
			_mainAudio.Play();

			_currentTrack = trackId;

			if (playingTrackAfter)
			{
				// Example: a 95.5 s clip queues the next track 95.5 s after Play is called.
				StartCoroutine(PlayTrackAfter(track.clip.length, playAdditionalTrackAfter));
			}
		}

		private IEnumerator PlayTrackAfter(float currTrackLength, string trackAfterName)
		{
			// Realtime waiting ignores Time.timeScale, so pausing or slowing the game does not
			// delay the switch.
			yield return new WaitForSecondsRealtime(currTrackLength);
			// The follow-up plays from its start at normal pitch and on the default mixer group,
			// with no follow-up of its own.
			PlayTrack(trackAfterName, null, true);
		}
	}
}
