using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Video;
using UnityEngine.SceneManagement;
using System.Linq;

using ZalveLor.Sensors;
using ZalveLor.CharacterSpecific;

namespace ZalveLor.SaveGame
{
    /// <summary>
    /// Manages the Streets of Modena audio zones according to the level's progress
    /// </summary>
    public class StreetsOfModenaAudioManager : BaseBehaviour
    {
        [Header("General Settings")]
        public float delayBeforeWaveMusicStart; // Delay before waves theme start for fade-out effect
        public float musicVolumeDuringWaves; // Volume of the music during waves
        public float musicVolumeBetweenWaves; // Volume of the music when waves are done
        public float ambianceVolumeDuringWaves; // Volume of the ambiance during waves
        public float ambianceVolumeBetweenWaves; // Volume of the ambiance when waves are done
        public AudioMixer mainMixer; // Reference to the audio mixer

        [Header("Exceptions")]
        public SpawnWavesManager junkieWaves;
        public CutsceneCtrl junkieEntryCutscene;

        [Header("Puzzle Area")]
        public PlayerSensor puzzleAreaSensor;

        [Header("Volume Decrease Zone")]
        public Transform volumeDecreaseOrigin;
        [Range (0f, 100f)] public float lowestVolumeOffset;

        WavesListeningManager _wlm; // Reference to the main wave listening manager
        SoundtrackManager _sm; // Reference to the soundtrack manager
        AudioSource _audio; // Reference to the audio component
        AudioManager _am; // Reference to the main audio manager
        PlayersManager _pm; // Reference to the players manager

        bool _firstWaveStarted; // Whether the first wave just started
        bool _firstArenaDone; // Whether at least one arena is done

        PlayerController _mainPlayer; // Reference to player 1
        RhinoCtrl _rhinoCtrl; // Reference to the Rhino Controller component

        bool _volumeFadeAreaAttrAdded, _volumeFadeAreaAttrRemoved; // Whether the volume fade area attributes have been added/removed respectively
        bool _arenaHappening; // Whether an arena is currently happening

        float _ostMaxVolume; // Contains the maximum volume of the OST
        CutscenesManager _cm; // Reference to the cutscenes manager

        bool _firstWaveEnded; // Whether the first wave of the level just ended
        bool _slimeArenaDone; // Whether the slime arena is done

        void OnEnable()
        {
            StartCoroutine(DoOnEnable());
        }

        /// <summary>
        /// Runs as a coroutine so that reference lookup and event registration happen after a short
        /// delay instead of during OnEnable.
        /// </summary>
        IEnumerator DoOnEnable()
        {
            yield return new WaitForSeconds(0.1f); // We have to wait a bit for references to be initialized

            // References setup
            _wlm = FindObjectOfType<WavesListeningManager>();
            _sm = FindObjectOfType<SoundtrackManager>();
            _audio = GetComponent<AudioSource>();
            _am = FindObjectOfType<AudioManager>();
            _pm = FindObjectOfType<PlayersManager>();
            _cm = FindObjectOfType<CutscenesManager>();
            _mainPlayer = _pm.MainPlayer;
            _rhinoCtrl = _mainPlayer.GetComponent<RhinoCtrl>();
            // Music starts capped at the between-waves volume. ScaleVolume never lets the music
            // rise above this cap.
            _ostMaxVolume = musicVolumeBetweenWaves;

            // Register arenas save data
            _firstArenaDone = SaveGameManager.LoadIdentifier<bool>(SaveGameIdentifier.SM_At_Least_One_Arena_Done, false);
            _slimeArenaDone = SaveGameManager.LoadIdentifier<bool>(SaveGameIdentifier.SM_WaveSlime_Done, false);

            // Once the slime arena is saved as done, the level track starts at once at
            // between-waves volumes instead of waiting for the first wave.
            if (_slimeArenaDone)
            {
                // Null when no Rhino player is inside the puzzle sensor. The lowpass is then left
                // untouched until the sensor raises PlayerFound.
                PlayerController m = puzzleAreaSensor.detectedPlayers.FirstOrDefault(p => p.character == PlayerController.Character.Rhino);

                if (m != null)
                {
                    mainMixer.SetFloat("MusicLowpassCutoff", 500f); // Cut the bass
                    RhinoCtrl rc = m.GetComponent<RhinoCtrl>();
                    rc.isInAudioLowpassArea = true;
                }

                // Set volumes
                _audio.volume = ambianceVolumeBetweenWaves;
                _sm.AudioSource.volume = musicVolumeBetweenWaves;
                _sm.PlayDefaultLevelTrack();
            }
            else
            {
                // Before the slime arena is done, ambience plays at full volume and no music is
                // started here.
                _audio.volume = 1f;
            }

            _am.FadeInMusicPitch(0.7f);

            if (_wlm != null)
            {
                // Register callbacks
                _wlm.WaveStarted += OnWaveStarted;
                _wlm.WaveEnded += OnWaveEnded;
            }

            if (_cm != null)
            {
                _cm.CutsceneStarted += OnCutsceneStarted;
            }

            // Sensor handlers are added only after the delay. If the object is disabled within
            // that delay, OnDisable removes handlers that were never added, which has no effect on
            // a C# event.
            puzzleAreaSensor.PlayerFound += OnPuzzleAreaSensorPlayerFound;
            puzzleAreaSensor.PlayerLost += OnPuzzleAreaSensorPlayerLost;
        }

        /// <summary>
        /// The null checks cover a disable that happens before DoOnEnable has looked up the
        /// managers.
        /// </summary>
        void OnDisable()
        {
            // Unregister callbacks
            if (_wlm != null)
            {
                _wlm.WaveStarted -= OnWaveStarted;
                _wlm.WaveEnded -= OnWaveEnded;
            }

            if (_cm != null)
            {
                _cm.CutsceneStarted -= OnCutsceneStarted;
            }

            puzzleAreaSensor.PlayerFound -= OnPuzzleAreaSensorPlayerFound;
            puzzleAreaSensor.PlayerLost -= OnPuzzleAreaSensorPlayerLost;
        }

        /// <summary>
        /// Runs every frame. ScaleVolume returns early until the main player reference is set by
        /// DoOnEnable.
        /// </summary>
        void Update()
        {
            ScaleVolume();
        }

        // Executed when a player is in the puzzle area
        void OnPuzzleAreaSensorPlayerFound(object sender, PlayerSensorEventArgs e)
        {
            // Only Rhino changes the lowpass filter. Other characters entering the area leave the
            // music unchanged.
            if (e.player.character != PlayerController.Character.Rhino)
            {
                return;
            }

            mainMixer.SetFloat("MusicLowpassCutoff", 500f); // Cut the bass
            RhinoCtrl rc = e.player.GetComponent<RhinoCtrl>();
            rc.isInAudioLowpassArea = true;
        }

        // Executed when the player leaves the puzzle area
        void OnPuzzleAreaSensorPlayerLost(object sender, PlayerSensorEventArgs e)
        {
            // Mirrors the found handler: only Rhino leaving restores the full frequency range.
            if (e.player.character != PlayerController.Character.Rhino)
            {
                return;
            }

            mainMixer.SetFloat("MusicLowpassCutoff", 22000f); // Let the bass flow again
            RhinoCtrl rc = e.player.GetComponent<RhinoCtrl>();
            rc.isInAudioLowpassArea = false;
        }

        // Executed when a cutscene starts
        void OnCutsceneStarted(object sender, CutsceneChangedEventArgs e)
        {
            if (e.cutscene == junkieEntryCutscene)
            {
                StartCoroutine(DoFadeOutAmbiance());
            }
        }

        // Executed when a wave is started
        void OnWaveStarted(object sender, WavesListeningManager.WaveEventArgs e)
        {
            // Set before the junkie check, so junkie waves also stop ScaleVolume from driving the
            // volumes, even though they start no music change.
            _arenaHappening = true;

            // No audio change for junkie waves
            if (e.wave == junkieWaves)
            {
                return;
            }

            // Start or fade in directly depending on whether it's the first wave of the level
            if (!_firstWaveStarted)
            {
                _firstWaveStarted = true;
                StartCoroutine(PlayFirstWaveTrack());
            }
            else
            {
                StartCoroutine(DoFadeOutAmbiance());
                StartCoroutine(DoFadeInTrack());
            }
        }

        // When a wave is complete
        void OnWaveEnded(object sender, WavesListeningManager.WaveEventArgs e)
        {
            // Save first arena done if it's the first arena
            if (!_firstWaveEnded && !_firstArenaDone)
            {
                _firstWaveEnded = true;
                SaveGameManager.SaveIdentifier<bool>(SaveGameIdentifier.SM_At_Least_One_Arena_Done, true);
            }

            _arenaHappening = false;
            // Restores the music cap used by ScaleVolume for the between-waves state.
            _ostMaxVolume = musicVolumeBetweenWaves;

            // Fade out current track and fade in ambience
            StartCoroutine(DoFadeOutTrack());
            StartCoroutine(DoFadeInAmbiance());
        }

        // Play the track when the wave starts
        IEnumerator PlayFirstWaveTrack()
        {
            yield return new WaitForSeconds(delayBeforeWaveMusicStart);

            // Play current level track
            _sm.AudioSource.volume = musicVolumeDuringWaves;
            _sm.PlayDefaultLevelTrack();
        }

        // Do a fade in of the track
        IEnumerator DoFadeInTrack()
        {
            // Each fade starts from the volume at the moment it begins, so a fade that starts
            // while another is still running continues from the current level instead of jumping.
            var startVol = _sm.AudioSource.volume;

            yield return Curves.Animate(0f, 0.3f, Curves.GetCurve(Curves.CurveType.Linear), (f) =>
                {
                    _sm.AudioSource.volume = Mathf.Lerp(startVol, musicVolumeDuringWaves, f);
                });
        }

        // Do a fade out of the track
        IEnumerator DoFadeOutTrack()
        {
            var startVol = _sm.AudioSource.volume;

            yield return Curves.Animate(0f, 1f, Curves.GetCurve(Curves.CurveType.Linear), (f) =>
                {
                    _sm.AudioSource.volume = Mathf.Lerp(startVol, musicVolumeBetweenWaves, f);
                });
        }

        // Do a fade in of the ambiance
        IEnumerator DoFadeInAmbiance()
        {
            var startVol = _audio.volume;

            yield return Curves.Animate(0f, 1f, Curves.GetCurve(Curves.CurveType.Linear), (f) =>
            {
                _audio.volume = Mathf.Lerp(startVol, ambianceVolumeBetweenWaves, f);
            });
        }

        // Do a fade out of the ambiance
        IEnumerator DoFadeOutAmbiance()
        {
            var startVol = _audio.volume;

            yield return Curves.Animate(0f, 1f, Curves.GetCurve(Curves.CurveType.Linear), (f) =>
            {
                _audio.volume = Mathf.Lerp(startVol, ambianceVolumeDuringWaves, f);
            });
        }

        /// <summary>
        /// Fades music out and ambience in as the player rises above volumeDecreaseOrigin. Example:
        /// with lowestVolumeOffset 10 and the player 5 units above the origin, factor is 0.5 and
        /// the ambience volume is 0.5. At 10 units or more, the ambience is at 1.
        /// </summary>
        void ScaleVolume()
        {
            // Cancel execution of function if the players aren't initialized
            if (_mainPlayer == null)
            {
                return;
            }

            // Exit function if an arena is happening since the music volume is overridden during arenas
            if (_arenaHappening)
            {
                return;
            }

            // Reset volumes if below the origin
            if (_mainPlayer.transform.IsBelow(volumeDecreaseOrigin))
            {
                // Add variables to modify the music volume back at defaults
                if (!_volumeFadeAreaAttrAdded)
                {
                    _volumeFadeAreaAttrAdded = true;
                    _volumeFadeAreaAttrRemoved = false;
                    _rhinoCtrl.isInVolumeFadeArea = false;
                    _sm.AudioSource.volume = _ostMaxVolume;
                }

                return;
            }
            else if (_mainPlayer.transform.IsAbove(volumeDecreaseOrigin) && !_volumeFadeAreaAttrRemoved)
            {
                _volumeFadeAreaAttrAdded = false;
                _volumeFadeAreaAttrRemoved = true;

                _rhinoCtrl.isInVolumeFadeArea = true;
            }

            // Calculate height delta from origin
            var delta = _mainPlayer.transform.position.y - volumeDecreaseOrigin.position.y;

            // Calculate factor between diff of delta and highest height, and lowest height which is equivalent to offset
            var m_lowest = lowestVolumeOffset;
            // lowestVolumeOffset must stay above zero. The inspector range allows 0, and at 0 this
            // division gives an infinite or NaN factor.
            var factor = (delta) / m_lowest;

            // Get normalized factor so we don't drop volume down to 0
            var normalizedFactor = Utilities.Math.Normalize(factor, 0f, 1f, 0f, _ostMaxVolume);

            // Apply volume
            _sm.AudioSource.volume = Mathf.Clamp(_ostMaxVolume - normalizedFactor, 0f, _ostMaxVolume);
            // Below the origin the code has already returned, so delta here is non-negative and
            // the clamp only limits the top end.
            _audio.volume = Mathf.Clamp(factor, 0f, 1f);
        }

    }
}
