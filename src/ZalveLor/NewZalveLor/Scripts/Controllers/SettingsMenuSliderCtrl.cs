/*
 * Turns a Unity Slider into a picker over a list of text options. The slider's whole-number value
 * is an index into options. Each change updates the TextMeshPro label and both arrow buttons and,
 * unless suppressed, plays a sound and raises ValueChanged with the option text. SettingsMenuCtrl
 * listens to ValueChanged and restores stored choices with SetValue, which can suppress the next
 * event through a one-shot flag. Selection goes through the parent SettingsMenuCtrl, which keeps
 * one slider highlighted at a time by calling AfterSelected and AfterDeselected.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace ZalveLor.NewZalveLor.Scripts.Controllers
{
    public class MenuSliderEventArgs : EventArgs
    {
        /// <summary>
        /// The option text at the new slider index, not the numeric index.
        /// </summary>
        public string currentText;
    }

    public class SettingsMenuSliderCtrl : BaseBehaviour, ISelectHandler, IDeselectHandler, IPointerEnterHandler, IPointerExitHandler
    {
        #region INTERFACE

        public enum Control
        {
            Resolution,
            MotionBlur,
            GraphicQuality,
            AntiAliasing,
            VolumeMaster,
            VolumeMusic,
            VolumeSFX,
            RetroFilter
        }

        public enum DefaultIndex
        {
            First,
            Last
        }

        [SerializeField] public RectTransform arrowPosition;
        [SerializeField] public Image backgroundHighlight;
        [SerializeField] public Control control;
        [SerializeField] public List<string> options;
        /// <summary>
        /// One-shot gate. When false, the next OnSliderChange refreshes the display, resets the
        /// gate to true and skips the sound and the event.
        /// </summary>
        [SerializeField] public bool canSendValueChangedEvent;
        /// <summary>
        /// Chooses the fallback index when SetValue gets a text that is not in options.
        /// </summary>
        [SerializeField] public DefaultIndex indexIfNotFound;

        #endregion

        #region PRIVATE_VARIABLES

        private bool _isSlider;
        private Slider _slider;
        private SettingsMenuCtrl _settingsMenuCtrl;
        private TextMeshPro _textMeshPro;
        private SettingsMenuSliderButtonCtrl _prevButtonCtrl;
        private SettingsMenuSliderButtonCtrl _nextButtonCtrl;
        private SettingsMenuArrowCtrl _arrowCtrl;
        private AudioSource _audioSource;
        private float _fontSizeDefault;

        #endregion

        #region EVENTS

        public event EventHandler<MenuSliderEventArgs> ValueChanged;

        #endregion

        #region UNITY_CALLBACKS

        // Use this for initialization
        void Awake()
        {
            _settingsMenuCtrl = gameObject.GetComponentInParent<SettingsMenuCtrl>();
            _audioSource = GetComponent<AudioSource>();
            _textMeshPro = GetComponentInChildren<TextMeshPro>();
            // Captured once so the selected-state enlargement can be undone exactly.
            _fontSizeDefault = _textMeshPro.fontSize;
        }

        void Start()
        {
            var slider = GetComponent<Slider>();

            // Slider set-up only runs when this object carries a Slider component.
            if (slider)
            {
                _isSlider = true;
                _slider = slider;
                InitSliderSettings();
            }

            backgroundHighlight.gameObject.SetActive(false);
        }

        #endregion

        #region PRIVATE_UTILS

        private void InitSliderSettings()
        {
            if (_slider == null)
            {
                _slider = GetComponent<Slider>();
            }

            _slider.wholeNumbers = true;
            _slider.minValue = 0;
            // With N options the range is 0 to N - 1. options must not be empty, because
            // OnSliderChange reads options at the slider index.
            _slider.maxValue = options.Count - 1;

            var buttons = GetComponentsInChildren<SettingsMenuSliderButtonCtrl>().ToList();

            _prevButtonCtrl = buttons.Find(ct => ct.buttonDirection == SettingsMenuSliderButtonCtrl.Direction.Prev);
            _nextButtonCtrl = buttons.Find(ct => ct.buttonDirection == SettingsMenuSliderButtonCtrl.Direction.Next);

            // Removing first keeps the listener to one registration when set-up runs again through
            // Populate.
            _slider.onValueChanged.RemoveListener(OnSliderValueChanged);
            _slider.onValueChanged.AddListener(OnSliderValueChanged);

            _slider.value = _slider.minValue;
            // Called directly so the label and buttons are refreshed even when setting the value
            // caused no change event.
            OnSliderChange();
        }

        private void OnSliderValueChanged(float value)
        {
            OnSliderChange();
        }

        #endregion

        #region Interface

        public void Populate(IEnumerable<string> values, bool initSettings = true)
        {
            // The list is replaced. With initSettings false, the range and listener are left for
            // Start to set up.
            options = values.ToList();

            if (initSettings)
            {
                InitSliderSettings();
            }
        }

        public void SetValue(string value, bool sendEvent = true)
        {
            // When sendEvent is false, the change updates the display without raising
            // ValueChanged.
            canSendValueChangedEvent = sendEvent;

            if (_slider == null)
            {
                _slider = GetComponent<Slider>();
            }

            var index = options.IndexOf(value);
            var newIndex = 0;

            // Unknown text falls back to one end. With options "Low", "Medium", "High", the text
            // "Ultra" and Last give index 2.
            if (index == -1)
            {
                var fallback = indexIfNotFound == DefaultIndex.First ? "first item" : "last item";
                Debug.LogError(LogTag + "Element named " + value + " not found in the options array. Setting to " + fallback);
                newIndex = indexIfNotFound == DefaultIndex.First ? 0 : options.Count - 1;
            }
            else
            {
                newIndex = index;
            }

            _slider.value = newIndex;
            // Re-arms the gate for the case where the value did not change and OnSliderChange
            // never consumed it.
            canSendValueChangedEvent = true;
        }

        public void OnSliderChange()
        {
            // The float value is truncated to an index. wholeNumbers keeps it an integer.
            var currentText = options[(int) _slider.value];

            _textMeshPro.SetText(currentText);
            _prevButtonCtrl.OnValueChanged();
            _nextButtonCtrl.OnValueChanged();

            if (!canSendValueChangedEvent)
            {
                canSendValueChangedEvent = true;
                return;
            }

            if (_audioSource != null)
            {
                _audioSource.Play();
            }

            if (ValueChanged != null)
            {
                ValueChanged.Invoke(this, new MenuSliderEventArgs { currentText = currentText });
            }
        }

        public void AfterSelected()
        {
            backgroundHighlight.gameObject.SetActive(true);
            _textMeshPro.fontStyle = FontStyles.Bold;
            // The highlighted row is bold and 120 points larger than its starting size.
            _textMeshPro.fontSize = _fontSizeDefault + 120f;
        }

        public void AfterDeselected()
        {
            backgroundHighlight.gameObject.SetActive(false);
            _textMeshPro.fontStyle = FontStyles.Normal;
            _textMeshPro.fontSize = _fontSizeDefault;
        }

        public void SetSelected()
        {
            _settingsMenuCtrl.SetSelected(this);
        }

        #endregion

        #region EVENT_HANDLERS

        public void OnSelect(BaseEventData eventData)
        {
            // Only a selection of this slider's own GameObject passes the highlight to the parent
            // menu.
            if (eventData.selectedObject == gameObject)
            {
                SetSelected();
            }
        }

        public void OnDeselect(BaseEventData eventData)
        {
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            // Hovering moves the EventSystem selection to the slider, so the pointer and keyboard
            // or gamepad focus follow the same row.
            EventSystem.current.SetSelectedGameObject(_slider.gameObject);
        }

        public void OnPointerExit(PointerEventData eventData)
        {
        }

        #endregion
    }
}
