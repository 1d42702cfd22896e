/*
 * Drives the settings page: it builds the resolution list from the screen's supported modes,
 * mirrors the saved settings into the sliders, and turns each slider change into a live effect
 * (mixer volume, motion blur, language, retro filter) plus an entry in a pending settings object.
 * The page's BecameActive event subscribes the slider handlers and restores every slider from
 * DataManager.Instance.currentSettings without raising events. BecameInactive applies any deferred
 * quality and resolution change and then saves the pending settings. Two inspector flags choose
 * whether quality and resolution are applied on each change or only on leaving the page. Start
 * seeds the pending settings from the current ones, so values the player never touched are saved
 * back unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZalveLor.Localization;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace ZalveLor.NewZalveLor.Scripts.Controllers
{
    public class SettingsMenuCtrl : BaseBehaviour
    {
        #region INTERFACE
        /// <summary>
        /// ChangeMixerChannelVolume writes the exposed parameters "Master", "Music" and "SFX" on
        /// this mixer, in decibels.
        /// </summary>
        [SerializeField] public AudioMixer mixer = null;
        [SerializeField] public SettingsMenuSliderCtrl resolutionSlider;
        [SerializeField] public SettingsMenuSliderCtrl motionBlurSlider;
        [SerializeField] public SettingsMenuSliderCtrl qualitySlider;
        [SerializeField] [FormerlySerializedAsAttribute("antiAliasingSlider")] public SettingsMenuSliderCtrl languageSlider;
        [SerializeField] public SettingsMenuSliderCtrl masterSlider;
        [SerializeField] public SettingsMenuSliderCtrl musicSlider;
        [SerializeField] public SettingsMenuSliderCtrl sfxSlider;
        [SerializeField] public SettingsMenuSliderCtrl retroFilterSlider;
        /// <summary>
        /// When true, a quality choice is applied as soon as the slider moves. When false, only the
        /// last choice is applied, in OnBasePageBecameInactive.
        /// </summary>
        [SerializeField] public bool saveQualitySettingsImmediately = false;
        /// <summary>
        /// Same choice as above, for resolution: apply on each change, or once when the page
        /// becomes inactive.
        /// </summary>
        [SerializeField] public bool saveResolutionImmediately = false;
        #endregion

        #region PRIVATE_VARIABLES
        private List<SettingsMenuSliderCtrl> _menuSliderCtrls;
        private SettingsMenuSliderCtrl _sliderSelected;
        private List<string> _qualitySettingsNames;
        private PauseMenuPageCtrl _basePage;
        /// <summary>
        /// Pending settings. Start seeds them from the current settings, each value handler
        /// overwrites one field, and SaveSettings hands the whole object to DataManager.
        /// </summary>
        private DataManager.SettingsData _newSettings;
        private bool _settingsChanged = false;
        private LocalizationManager _lm;
        private Resolution[] _availableResolutions;
        #endregion

        #region CONSTANTS

        private const float MinAudioVolumeValue = 0.0001f;

        #endregion

        #region UNITY_CALLBACKS

        // Use this for initialization
        void Awake()
        {
            _menuSliderCtrls = gameObject.GetComponentsInChildren<SettingsMenuSliderCtrl>().ToList();

            _basePage = GetComponent<PauseMenuPageCtrl>();
            _newSettings = new DataManager.SettingsData();

            _lm = FindObjectOfType<LocalizationManager>();
            // The labels built below follow this array's order, so a label's position in the
            // slider matches its Resolution entry.
            _availableResolutions = Screen.resolutions;

            List<string> resolutionValues = new List<string>();

            foreach (Resolution res in _availableResolutions)
            {
                // For example, a 1920 by 1080 mode at 60 Hz becomes "1920x1080 @60HZ", the form
                // ApplyResolution parses back.
                string r = $"{res.width}x{res.height} @{res.refreshRate}HZ";
                resolutionValues.Add(r);
            }

            // Only the option list is replaced here. The slider's own Start sets the slider range
            // from these options later.
            resolutionSlider.Populate(resolutionValues, false);
        }

        private void OnEnable()
        {
            // Only the page events are hooked here. The slider handlers are attached when the page
            // becomes active.
            _basePage.BecameActive += OnBasePageBecameActive;
            _basePage.BecameInactive += OnBasePageBecameInactive;
        }

        private void OnDisable()
        {
            _basePage.BecameActive -= OnBasePageBecameActive;
            _basePage.BecameInactive -= OnBasePageBecameInactive;

            // Slider handlers attached in OnBasePageBecameActive are removed here, together with
            // the page handlers.
            resolutionSlider.ValueChanged -= OnResolutionValueChanged;
            motionBlurSlider.ValueChanged -= OnMotionBlurValueChanged;
            qualitySlider.ValueChanged -= OnQualityValueChanged;
            languageSlider.ValueChanged -= OnLanguageValueChanged;
            masterSlider.ValueChanged -= OnMasterVolumeValueChanged;
            musicSlider.ValueChanged -= OnMusicVolumeValueChanged;
            sfxSlider.ValueChanged -= OnSfxVolumeValueChanged;
            retroFilterSlider.ValueChanged -= OnRetroFilterValueChanged;
        }

        // Use this for initialization
        void Start()
        {
            // All ten fields are copied, including vsync and voiceVolume, which no slider on this
            // page edits, so those are saved back as they were.
            _newSettings.resolution = DataManager.Instance.currentSettings.resolution;
            _newSettings.motionBlur = DataManager.Instance.currentSettings.motionBlur;
            _newSettings.quality = DataManager.Instance.currentSettings.quality;
            _newSettings.vsync = DataManager.Instance.currentSettings.vsync;
            _newSettings.language = DataManager.Instance.currentSettings.language;
            _newSettings.masterVolume = DataManager.Instance.currentSettings.masterVolume;
            _newSettings.musicVolume = DataManager.Instance.currentSettings.musicVolume;
            _newSettings.sfxVolume = DataManager.Instance.currentSettings.sfxVolume;
            _newSettings.voiceVolume = DataManager.Instance.currentSettings.voiceVolume;
            _newSettings.retroFilter = DataManager.Instance.currentSettings.retroFilter;
        }

        private void OnBasePageBecameActive(object sender, MenuPageEventArgs e)
        {
            // Cached so a quality name can be turned into its level index, both on change and when
            // the page closes.
            _qualitySettingsNames = QualitySettings.names.ToList();
            
            resolutionSlider.ValueChanged += OnResolutionValueChanged;
            motionBlurSlider.ValueChanged += OnMotionBlurValueChanged;
            qualitySlider.ValueChanged += OnQualityValueChanged;
            languageSlider.ValueChanged += OnLanguageValueChanged;
            masterSlider.ValueChanged += OnMasterVolumeValueChanged;
            musicSlider.ValueChanged += OnMusicVolumeValueChanged;
            sfxSlider.ValueChanged += OnSfxVolumeValueChanged;
            retroFilterSlider.ValueChanged += OnRetroFilterValueChanged;
            
            // sendEvent is false, so restoring the stored values updates the labels without
            // re-applying effects or touching _newSettings.
            resolutionSlider.SetValue(DataManager.Instance.currentSettings.resolution, false);
            motionBlurSlider.SetValue(DataManager.Instance.currentSettings.motionBlur, false);
            qualitySlider.SetValue(DataManager.Instance.currentSettings.quality, false);
            languageSlider.SetValue(DataManager.Instance.currentSettings.language, false);
            masterSlider.SetValue(DataManager.Instance.currentSettings.masterVolume, false);
            musicSlider.SetValue(DataManager.Instance.currentSettings.musicVolume, false);
            sfxSlider.SetValue(DataManager.Instance.currentSettings.sfxVolume, false);
            retroFilterSlider.SetValue(DataManager.Instance.currentSettings.retroFilter, false);
        }
        
        private void OnBasePageBecameInactive(object sender, MenuPageEventArgs e)
        {
            if (!saveQualitySettingsImmediately)
            {
                // Deferred mode: the last quality name picked is mapped to its index in
                // QualitySettings.names and applied once.
                var qualityLevel = _qualitySettingsNames.IndexOf(_newSettings.quality);
                QualitySettings.SetQualityLevel(qualityLevel);
            }

            if (!saveResolutionImmediately)
            {
                // Deferred mode: the last resolution label picked is applied once, here.
                ApplyResolution(_newSettings.resolution);
            }

            // Runs on every page close, whether or not anything changed.
            SaveSettings();
        }
        #endregion

        #region EVENT_HANDLERS
        
        private void OnMotionBlurValueChanged(object sender, MenuSliderEventArgs e)
        {
            // The camera is looked up on every change rather than cached.
            var cameraCtrl = FindObjectOfType<CameraController>();

            if (cameraCtrl == null)
            {
                // With no CameraController in the scene, the handler returns before recording the
                // choice in _newSettings.
                return;
            }

            var mfx = cameraCtrl.GetComponentInChildren<AmplifyMotionEffect>(true);
            // Only the exact text "Yes" turns motion blur on. Any other option text turns it off.
            var isMotionBlurEnabled = e.currentText == "Yes";

            if (mfx != null)
            {
                mfx.enabled = isMotionBlurEnabled;
            }
            
            _newSettings.motionBlur = e.currentText;
        }

        private void OnLanguageValueChanged(object sender, MenuSliderEventArgs e)
        {
            Language language;
            
            try
            {
                // Enum.Parse throws when the option text names no Language member. The catch below
                // handles that.
                language = (Language) Enum.Parse(typeof(Language), e.currentText);
            }
            catch (Exception)
            {
                Debug.Log(LogTag + "Language " + e.currentText + " is not available");
                // An unknown language leaves both the active language and the pending setting
                // unchanged.
                return;
            }

            _lm.CurrentLanguage = language;
            _newSettings.language = e.currentText;
        }

        private void OnQualityValueChanged(object sender, MenuSliderEventArgs e)
        {
            if (saveQualitySettingsImmediately)
            {
                // Immediate mode: the quality name is looked up in the list cached when the page
                // became active.
                var qualityLevel = _qualitySettingsNames.IndexOf(e.currentText);
                QualitySettings.SetQualityLevel(qualityLevel);
            }
            
            _newSettings.quality = e.currentText;
        }

        private void OnResolutionValueChanged(object sender, MenuSliderEventArgs e)
        {
            var resolution = e.currentText.Trim();

            if (saveResolutionImmediately)
            {
                ApplyResolution(e.currentText);
            }
            
            // The trimmed label is stored. ApplyResolution trims again when it parses.
            _newSettings.resolution = resolution;
        }

        private void OnSfxVolumeValueChanged(object sender, MenuSliderEventArgs e)
        {
            // float.Parse reads the option text using the current culture. The number is an entry
            // of the volume slider's options, not a fraction.
            var value = float.Parse(e.currentText);

            ChangeMixerChannelVolume("SFX", value);
            // The parsed float is stored back as text, so "5" is saved as "5".
            _newSettings.sfxVolume = value.ToString();
        }
        
        private void OnMusicVolumeValueChanged(object sender, MenuSliderEventArgs e)
        {
            var value = float.Parse(e.currentText);
        
            ChangeMixerChannelVolume("Music", value);
            _newSettings.musicVolume = value.ToString();
        }

        private void OnMasterVolumeValueChanged(object sender, MenuSliderEventArgs e)
        {
            var value = float.Parse(e.currentText);

            ChangeMixerChannelVolume("Master", value);
            _newSettings.masterVolume = value.ToString();
        }
        
        private void OnRetroFilterValueChanged(object sender, MenuSliderEventArgs e)
        {
            var postProcessingManager = FindObjectOfType<PostProcessingManager>();

            if (postProcessingManager)
            {
                var isRetroFilterEnabled = e.currentText == "Yes";
                // The "Retro" effect is toggled only when a PostProcessingManager exists in the
                // scene.
                postProcessingManager.ApplyCameraEffect("Retro", isRetroFilterEnabled, true);
            }

            // Unlike motion blur, the choice is recorded even when no manager was found.
            _newSettings.retroFilter = e.currentText;
        }
        #endregion
        
        #region PRIVATE_UTILS
        
        private void ChangeMixerChannelVolume(string channelName, float v)
        {
            var mappedValue = v;
            // A value whose integer part is 0 maps to -80 dB. Otherwise v / 10 gives the linear
            // gain: 5 gives 0.5, about -6 dB; 10 gives 1.0, 0 dB.
            var volumeValue = (int) mappedValue == 0 ? MinAudioVolumeValue : mappedValue / 10;
            // SetFloat returns false when the mixer has no exposed parameter of that name.
            var _ = mixer.SetFloat(channelName, 20 * Mathf.Log10(volumeValue));

            if (!_)
            {
                Debug.LogError(LogTag + "Error editing Master parameter in mixer.");
            }
        }
        
        #endregion

        #region Interface
        public void SaveSettings()
        {   
            // Also called from OnBasePageBecameInactive after any deferred changes have been
            // applied.
            DataManager.Instance.SaveSettings(_newSettings);
        }

        public void SetSelected(SettingsMenuSliderCtrl sliderCtrl)
        {
            // Keeps one highlighted slider: the previous one is un-highlighted before the new one
            // is highlighted. On the first call there is no previous slider.
            if (_sliderSelected)
            {
                _sliderSelected.AfterDeselected();
            }

            _sliderSelected = sliderCtrl;
            _sliderSelected.AfterSelected();
        }

        private void ApplyResolution(string val)
        {
            // Expects "WxH @RHZ": "1920x1080 @60HZ" gives width 1920, height 1080 and 60 from the
            // part before the first 'h'. The stored default "WxH" has no rate: the frame rate goes
            // back to the platform default (-1).
            var resolutionRes = val.Trim().Split('@')[0];
            var resolutionHz = val.Contains("@") ? val.Trim().Split('@')[1] : "-1hz";
            var resolutionHzVal = resolutionHz.ToLower().Split('h')[0];
            // For "1920x1080 " the split gives "1920" and "1080 ". int.Parse accepts surrounding
            // white space, so both parse.
            var resWidth = int.Parse(resolutionRes.Split('x')[0]);
            var resHeight = int.Parse(resolutionRes.Split('x')[1]);
            var newHzTarget = int.Parse(resolutionHzVal);

            // Always fullscreen. Only the width and height come from the label.
            Screen.SetResolution(resWidth, resHeight, true);
            // The parsed refresh rate becomes the frame-rate cap. -1 restores the platform
            // default.
            Application.targetFrameRate = newHzTarget;
        }

        #endregion
    }
}
