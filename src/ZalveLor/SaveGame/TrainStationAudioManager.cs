/*
 * Drives the train station's music and ambiance volume from the player's position, saved progress
 * and arena waves. Awake finds the SoundtrackManager, PlayersManager and WavesListeningManager,
 * takes the main player's RhinoCtrl, and loads whether the default track was already started;
 * OnEnable replays that track if so. Every frame ScaleVolume checks where the player stands
 * against volumeDecreaseOrigin. Away from its left side, the soundtrack is lowered and this
 * object's own AudioSource raised with the x distance, except while any wave runs. Start and end
 * events of the ram and rotten boar waves set fixed music volumes and fade the ambiance with
 * coroutines.
 */
using System.Collections;
using System.Collections.Generic;
using ZalveLor;
using ZalveLor.CharacterSpecific;
using ZalveLor.Sensors;
using UnityEngine;

namespace ZalveLor.SaveGame {
    public class TrainStationAudioManager : BaseBehaviour {
        public PlayerSensor     startMainThemeSensor;

        public SpawnWavesManager
                                ramWave;

        public SpawnWavesManager
                                rottenBoarWave;

        public float            musicVolumeDuringWaves;
        public float            musicVolumeBetweenWaves;
        public float            ambianceVolumeDuringWaves;
        public float            ambianceVolumeBetweenWaves;
        
        [Header("Volume Decrease Zone")]
        public Transform        volumeDecreaseOrigin;
        /// <summary>
        /// Distance along x from volumeDecreaseOrigin at which the fade is complete; it must be
        /// non-zero for a gradual fade, since ScaleVolume divides by its absolute value.
        /// </summary>
        [Range(0f, 100f)] 
        public float            lowestVolumeOffset = 0f;

        private SoundtrackManager
                                _sm;

        private WavesListeningManager
                                _wlm;

        private AudioSource     _audio;
        private PlayersManager  _pm;
        private PlayerController
                                _mainPlayer;

        private RhinoCtrl       _rhinoCtrl;
        /// <summary>
        /// The two flags alternate, so the one-time changes for each crossing of the origin run on
        /// one frame rather than on every frame.
        /// </summary>
        private bool            _volumeFadeAreaAttrAdded;
        private bool            _volumeFadeAreaAttrRemoved;
        private bool            _arenaHappening;
        /// <summary>
        /// Soundtrack volume treated as full in the fade zone; it starts at musicVolumeBetweenWaves
        /// and is captured again each time the player returns to the left of the origin.
        /// </summary>
        private float           _ostMaxVolume;
        private bool            _defaulMusicTriggered;

        private void Awake() {
            this._sm        = FindObjectOfType<SoundtrackManager>();
            this._pm        = FindObjectOfType<PlayersManager>();
            this._wlm       = FindObjectOfType<WavesListeningManager>();

            this._audio     = this.GetComponent<AudioSource>();
            // Requires a PlayersManager in the scene with a main player that carries a RhinoCtrl;
            // Awake runs before OnEnable, so the loaded flag is ready when OnEnable reads it.
            this._mainPlayer = this._pm.MainPlayer;

            this._rhinoCtrl = this._mainPlayer.GetComponent<RhinoCtrl>();
            this._ostMaxVolume = this.musicVolumeBetweenWaves;
            this._defaulMusicTriggered =
                SaveGameManager.LoadIdentifier(SaveGameIdentifier.TS_Default_Music_Triggered, false);
        }

        private void OnEnable() {
            if (this._defaulMusicTriggered) {
                this._sm.PlayDefaultLevelTrack();
            }

            this.startMainThemeSensor.PlayerFound += this.OnMainThemeSensorPlayerFound;

            if (this._wlm != null) {
                this._wlm.WaveStarted += this.OnWaveStarted;
                this._wlm.WaveEnded += this.OnWaveEnded;
            }
        }

        private void OnDisable() {
            this.startMainThemeSensor.PlayerFound -= this.OnMainThemeSensorPlayerFound;

            if (this._wlm != null) {
                this._wlm.WaveStarted -= this.OnWaveStarted;
                this._wlm.WaveEnded -= this.OnWaveEnded;
            }
        }

        private void Update() {
            this.ScaleVolume();
        }

        /// <summary>
        /// On the left of the origin the method only records the current soundtrack volume on entry
        /// and changes no volume. isInVolumeFadeArea is false there, and it is set true on the
        /// first frame the player is to the right.
        /// </summary>
        private void ScaleVolume() {
            if (this._mainPlayer.transform.IsOnTheLeftOf(this.volumeDecreaseOrigin)) {
                if (!this._volumeFadeAreaAttrAdded) {
                    this._volumeFadeAreaAttrAdded = true;
                    this._volumeFadeAreaAttrRemoved = false;
                    this._rhinoCtrl.isInVolumeFadeArea = false;

                    this._ostMaxVolume = this._sm.AudioSource.volume;
                }

                return;
            }

            if (this._mainPlayer.transform.IsOnTheRightOf(this.volumeDecreaseOrigin) && !this._volumeFadeAreaAttrRemoved) {
                this._volumeFadeAreaAttrAdded = false;
                this._volumeFadeAreaAttrRemoved = true;
                this._rhinoCtrl.isInVolumeFadeArea = true;
            }
            
            // Any wave, not only the two tracked ones, pauses the distance fade, so the volumes
            // set by the wave handlers are not overwritten each frame.
            if (this._arenaHappening) {
                return;
            }

            // Example: origin x 10, player x 15 and lowestVolumeOffset 20 give normal 0.25. The
            // ambiance then plays at 0.25, and the soundtrack drops by the Normalize result for
            // 0.25 mapped with ranges 0 to 1 and 0 to _ostMaxVolume. Beyond 20 units normal
            // exceeds 1; the clamps hold the ambiance at 1 and keep the soundtrack between 0 and
            // _ostMaxVolume.
            float x = this._mainPlayer.transform.position.x - this.volumeDecreaseOrigin.position.x;
            float distance = Mathf.Abs(x);
            float maxDistance = Mathf.Abs(this.lowestVolumeOffset);
            float normal = distance / maxDistance;
            float toSubtract = Utilities.Math.Normalize(normal, 0f, 1f, 0f, this._ostMaxVolume);

            this._sm.AudioSource.volume = Mathf.Clamp(this._ostMaxVolume - toSubtract, 0f, this._ostMaxVolume);
            this._audio.volume = Mathf.Clamp(normal, 0f, 1f);
        }

        /// <summary>
        /// Its body runs once per save: the flag is persisted before the track starts, and later
        /// enables replay the track from OnEnable instead.
        /// </summary>
        private void OnMainThemeSensorPlayerFound(object sender, PlayerSensorEventArgs e) {
            if (this._defaulMusicTriggered) {
                return;
            }

            SaveGameManager.SaveIdentifier(SaveGameIdentifier.TS_Default_Music_Triggered, true);
            this._defaulMusicTriggered = true;
            this._sm.AudioSource.volume = this.musicVolumeBetweenWaves;
            this._audio.volume = 0f;
            this._sm.PlayDefaultLevelTrack();
        }

        /// <summary>
        /// _arenaHappening is set before the wave filter, so every wave pauses ScaleVolume, while
        /// only ramWave and rottenBoarWave change the music and ambiance.
        /// </summary>
        private void OnWaveStarted(object sender, WavesListeningManager.WaveEventArgs e) {
            this._arenaHappening = true;
            
            if (e.wave != this.ramWave && e.wave != this.rottenBoarWave) {
                return;
            }

            this._sm.AudioSource.volume = this.musicVolumeDuringWaves;
            // The music volume jumps straight to its wave value, while the ambiance fades from
            // wherever it currently stands.
            this.StartCoroutine(this.DoFadeOutAmbiance());
        }

        private void OnWaveEnded(object sender, WavesListeningManager.WaveEventArgs e) {
            this._arenaHappening = false;
            
            if (e.wave != this.ramWave && e.wave != this.rottenBoarWave) {
                return;
            }

            this._sm.AudioSource.volume = this.musicVolumeBetweenWaves;
            this.StartCoroutine(this.DoFadeInAmbiance());
        }

        private IEnumerator DoFadeOutTrackToZero() {
            float startVol = this._sm.AudioSource.volume;

            yield return Curves.Animate(0f, 1f, Curves.GetCurve(Curves.CurveType.Linear), f => {
                this._sm.AudioSource.volume = Mathf.Lerp(startVol, 0f, f);
            });
        }

        private IEnumerator DoFadeInTrack() {
            float startVol = this._sm.AudioSource.volume;

            yield return Curves.Animate(0f, 0.3f, Curves.GetCurve(Curves.CurveType.Linear), f => {
                this._sm.AudioSource.volume = Mathf.Lerp(startVol, this.musicVolumeDuringWaves, f);
            });
        }

        private IEnumerator DoFadeOutTrack() {
            float startVol = this._sm.AudioSource.volume;

            yield return Curves.Animate(0f, 1f, Curves.GetCurve(Curves.CurveType.Linear), f => {
                this._sm.AudioSource.volume = Mathf.Lerp(startVol, this.musicVolumeBetweenWaves, f);
            });
        }

        /// <summary>
        /// Curves.Animate is run from 0 to 1, and each step sets the volume by lerping from the
        /// start value captured before the animation toward the target.
        /// </summary>
        private IEnumerator DoFadeInAmbiance() {
            float startVol = this._audio.volume;

            yield return Curves.Animate(0f, 1f, Curves.GetCurve(Curves.CurveType.Linear), f => {
                this._audio.volume = Mathf.Lerp(startVol, this.ambianceVolumeBetweenWaves, f);
            });
        }

        private IEnumerator DoFadeOutAmbiance() {
            float startVol = this._audio.volume;

            yield return Curves.Animate(0f, 1f, Curves.GetCurve(Curves.CurveType.Linear), f => {
                this._audio.volume = Mathf.Lerp(startVol, this.ambianceVolumeDuringWaves, f);
            });
        }
    }
}
