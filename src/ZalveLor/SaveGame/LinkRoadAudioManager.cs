/*
 * Sets music and ambience levels for this area from the main player's horizontal position and from
 * wave, cutscene and sensor events. OnEnable finds the scene managers, subscribes to their events
 * and starts a coroutine that muffles music through the mixer's "MusicLowpassCutoff" parameter
 * unless a saved arena flag is already set. Each frame, Update fades the soundtrack source down
 * and this object's ambience source up as the player moves left of a marker transform, but not
 * after a cutscene has started or while a wave runs. A wave start restores the soundtrack volume
 * captured on the marker's right and opens the cutoff to 22000. The secret sensor lowers and
 * restores the cutoff for the Rhino character only.
 */
using ZalveLor.CharacterSpecific;
using JetBrains.Annotations;
using System.Collections;
using UnityEngine;
using UnityEngine.Audio;
using ZalveLor.Sensors;
using static Utilities.Math;
using static Curves;

namespace ZalveLor.SaveGame
{
    public class LinkRoadAudioManager : BaseBehaviour
    {
        [Header("General Settings")]
        public AudioMixer mainMixer;

        [Header("Mario Secret")]
        public PlayerSensor marioSecretSensor;

        [Header("Volume Decrease Zone")]
        public Transform volumeDecreaseOrigin;  //Turning the music off before this object. 
        [Range(-100, 0)]
        public float lowestVolumeOffset;    //How behind (in relation with offset) until volume is 0

        //Private variables.
        PlayersManager _pm;
        PlayerController _mainPlayer;
        SoundtrackManager _ost;         //Original soundtrack manager, to fade out.
        bool _used;   //Once I'm behind the offset, it's used.
        /// <summary>
        /// This flag and the next one make the right-side and left-side transitions run once per
        /// crossing rather than on every frame.
        /// </summary>
        bool _volumeFadeAreaAttrAdded;
        bool _volumeFadeAreaAttrRemoved;
        RhinoCtrl _rhinoCtrl;
        /// <summary>
        /// Holds 0 until the player is first seen on the right of the marker, so until then the
        /// fade ceiling, and the volume a wave start restores, are both 0.
        /// </summary>
        float _ostMaxVolume; //Return the ost volume when you leave the area.
        AudioSource _ambAudio;
        WavesListeningManager _wlm;
        CutscenesManager _cm;
        /// <summary>
        /// Set and cleared by the wave events; while it is true, Update skips ScaleVolume and the
        /// volumes keep their last values.
        /// </summary>
        bool _arenaHappening;
        bool _firstArenaDone;
        bool _firstArenaStarted;

        //Properties.
        public bool IgnoreVolumeScaling { get; set; }

        private void OnEnable()
        {
            //Initial setups.
            _pm = FindObjectOfType<PlayersManager>();
            if (_pm == null)
            {
                Debug.LogError(LogTag + "There is no PlayersManager in the scene.");
            }
            //You must have one soundtrack manager to work.
            _ost = FindObjectOfType<SoundtrackManager>(); //At much one Soundtrack Manager in the scene.
            if (_ost == null)
            {
                Debug.LogError(LogTag + "There is no SoundtrackManager in the scene.");
            }
            _wlm = FindObjectOfType<WavesListeningManager>();
            _cm = FindObjectOfType<CutscenesManager>();


            //Components.
            _ambAudio = GetComponent<AudioSource>();
            // The ambience starts silent and is raised only by ScaleVolume once the player is left
            // of the marker.
            _ambAudio.volume = 0;

            //Events.
            _mainPlayer = _pm.MainPlayer;
            // Cached so ScaleVolume can set isInVolumeFadeArea on the main player without a lookup
            // every frame.
            _rhinoCtrl = _mainPlayer.GetComponent<RhinoCtrl>();
            marioSecretSensor.PlayerFound += OnMarioSecretPlayerFound;
            marioSecretSensor.PlayerLost += OnMarioSecretPlayerLost;
            if (_wlm != null)
            {
                _wlm.WaveStarted += OnWaveStarted;
                _wlm.WaveEnded += OnWaveEnded;
            }
            if (_cm != null)
            {
                _cm.CutsceneStarted += OnCutsceneStarted;
            }

            // Runs as a coroutine, so the save check happens after the delay in SetStartLowpass
            // and not during OnEnable.
            StartCoroutine(SetStartLowpass());
        }

        private void OnDisable()
        {
            marioSecretSensor.PlayerFound -= OnMarioSecretPlayerFound;
            marioSecretSensor.PlayerLost -= OnMarioSecretPlayerLost;

            if(_wlm != null)
            {
                _wlm.WaveStarted -= OnWaveStarted;
                _wlm.WaveEnded -= OnWaveEnded;
            }
            if(_cm != null)
            {
                _cm.CutsceneStarted -= OnCutsceneStarted;
            }
        }

        private void OnCutsceneStarted(object sender, CutsceneChangedEventArgs e)
        {
            IgnoreVolumeScaling = true;
        }

        IEnumerator SetStartLowpass()
        {
            yield return new WaitForSeconds(0.1f);

            // The saw-arena flag decides the starting cutoff: only while it is unset is the music
            // muffled to 500; otherwise the mixer keeps whatever value it already has.
            _firstArenaDone = SaveGameManager.LoadIdentifier(SaveGameIdentifier.LR_Arena_Saw_Done, false);
            if (!_firstArenaDone)
            {
                mainMixer.SetFloat("MusicLowpassCutoff", 500f);
            }
        }

        void Update()
        {
            if (!IgnoreVolumeScaling && !_arenaHappening)
            {
                ScaleVolume();
            }
            // Runs every frame, even while scaling is skipped for a cutscene or a wave.
            CheckUsed();
        }

        private void OnWaveStarted(object sender, WavesListeningManager.WaveEventArgs e)
        {
            _arenaHappening = true;
            // Puts back the volume captured on the right of the marker, so wave music is at full
            // level even if the player was deep in the fade zone.
            _ost.AudioSource.volume = _ostMaxVolume;
            _firstArenaStarted = true;
            mainMixer.SetFloat("MusicLowpassCutoff", 22000f);
        }

        private void OnWaveEnded(object sender, WavesListeningManager.WaveEventArgs e)
        {
            // Only clears the flag; the distance fade takes over again on the next Update unless a
            // cutscene has set IgnoreVolumeScaling.
            _arenaHappening = false;
        }

        IEnumerator DoFadeInLowpass()
        {
            float startLowpass = 500f;
            float endLowpass = 22000f;
            // Each value f from the animation goes through Mathf.Lerp, which clamps f to 0..1, so
            // the cutoff stays between 500 and 22000.
            yield return Curves.Animate(0, 0.3f, Curves.GetCurve(CurveType.Linear), f =>
            {
                mainMixer.SetFloat("MusicLowpassCutoff", Mathf.Lerp(startLowpass, endLowpass, f));
            });

            // Sets the end value explicitly so the cutoff finishes at 22000 even if the last
            // animated step stopped short of f = 1.
            mainMixer.SetFloat("MusicLowpassCutoff", 22000f);
        }

        IEnumerator DoFadeOutLowpass()
        {
            float startLowpass = 22000f;
            float endLowpass = 500f;
            yield return Curves.Animate(0, 1f, Curves.GetCurve(CurveType.Linear), f =>
            {
                mainMixer.SetFloat("MusicLowpassCutoff", Mathf.Lerp(startLowpass, endLowpass, f));
            });
        }

        private void ScaleVolume()
        {
            //No player in the scene? Continue...
            if (_mainPlayer == null)
            {
                return;
            }

            //If it is right, then nothing else happens.
            bool isOnRight = _mainPlayer.transform.IsOnTheRightOf(volumeDecreaseOrigin);
            if (isOnRight)
            {
                if (!_volumeFadeAreaAttrAdded)
                {
                    _volumeFadeAreaAttrAdded = true;
                    _volumeFadeAreaAttrRemoved = false;
                    _rhinoCtrl.isInVolumeFadeArea = true;
                    // The soundtrack volume is sampled again on every return to the right, so the
                    // ceiling follows any change made while the player was on that side.
                    _ostMaxVolume = _ost.AudioSource.volume;
                }
                return;
            }

            //If it is the left of the decrease zone, then it must follow the distance - its max ost and the ambiance max.
            bool isOnLeft = _mainPlayer.transform.IsOnTheLeftOf(volumeDecreaseOrigin);
            if (isOnLeft && !_volumeFadeAreaAttrRemoved)
            {
                _volumeFadeAreaAttrAdded = false;
                _volumeFadeAreaAttrRemoved = true;
                _rhinoCtrl.isInVolumeFadeArea = false;
            }

            if (_arenaHappening)
            {
                return;
            }

            // Example with lowestVolumeOffset -20, marker at x 100 and player at x 90: distance is
            // -10, the ratio is 10 / 20 = 0.5 and the ambience is 0.5. Beyond 20 units the ratio
            // exceeds 1 and the ambience clamps at 1. The soundtrack result is always clamped to
            // 0.._ostMaxVolume. An offset of 0 makes the float division give infinity instead of
            // throwing.
            float distance = _mainPlayer.transform.position.x - volumeDecreaseOrigin.position.x;
            float absoluteDistance = Mathf.Abs(distance);
            float absoluteOffset = Mathf.Abs(lowestVolumeOffset);
            float ratio = absoluteDistance / absoluteOffset; //tells me how close I am 
            float amountFromOstMaxVolume = Normalize(ratio, 0, 1, 0, _ostMaxVolume);
            _ost.AudioSource.volume = Mathf.Clamp(_ostMaxVolume - amountFromOstMaxVolume, 0, _ostMaxVolume);
            _ambAudio.volume = Mathf.Clamp(ratio, 0, 1);
        }

        private void CheckUsed()
        {
            float playerPosition = _mainPlayer.transform.position.x;
            float originPosition = volumeDecreaseOrigin.transform.position.x;
            // Example: with the marker at x 100 and an offset of -20, this is true once the
            // player's x drops below 80; _used is never set back to false here.
            bool compA = playerPosition < originPosition + lowestVolumeOffset;

            if (compA)
            {
                _used = true;
            }

        }

        private void OnMarioSecretPlayerFound(object sender, PlayerSensorEventArgs e)
        {
            // Players of any other character are ignored, so neither the mixer nor their
            // components change.
            if (e.player.character != PlayerController.Character.Rhino)
            {
                return;
            }
            mainMixer.SetFloat("MusicLowpassCutoff", 500f);
            RhinoCtrl rhino = e.player.GetComponent<RhinoCtrl>();
            rhino.isInAudioLowpassArea = true;
        }

        private void OnMarioSecretPlayerLost(object sender, PlayerSensorEventArgs e)
        {
            if (e.player.character != PlayerController.Character.Rhino)
            {
                return;
            }
            // Always restores 22000, even if the cutoff was 500 before the player entered, for
            // example from SetStartLowpass.
            mainMixer.SetFloat("MusicLowpassCutoff", 22000f);
            RhinoCtrl rhino = e.player.GetComponent<RhinoCtrl>();
            rhino.isInAudioLowpassArea = false;
        }
    }
}
