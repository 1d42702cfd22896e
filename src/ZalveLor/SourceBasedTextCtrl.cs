/*
 * Keeps a UI TextMeshProUGUI label showing PC or Xbox text, localized when possible, according to
 * Rewired player 0's last active controller. Awake caches the label, the LocalizationManager and
 * the player. Enabling registers a controller-change callback and applies the current controller
 * immediately; disabling removes it while Rewired is ready. Update repeats the choice every frame,
 * so language changes show up without a controller change.
 */
using ZalveLor.Localization;
using Rewired;
using TMPro;
using UnityEngine;

namespace ZalveLor
{
    /// <summary>
    ///     The <code>SourceBasedTextCtrl</code> component displays a separate message based on the last active controller 
    ///     connected to the game.
    /// </summary>
    [RequireComponent(typeof(TextMeshProUGUI))]
    public class SourceBasedTextCtrl : BaseBehaviour
    {
        [TextArea]
        public string textPc;
        public LocalizedString[] localizedPCTexts;
        [TextArea]
        public string textXbox;
        public LocalizedString[] localizedXboxTexts;

        private TextMeshProUGUI _tmp;
        private Coroutine _listenerEnabler;

        private Rewired.Player _p;
        private LocalizationManager _lm;

        private void Awake()
        {
            _tmp = GetComponent<TextMeshProUGUI>();

            _lm = FindObjectOfType<LocalizationManager>();
            _p = ReInput.players.GetPlayer(0);
        }

        /// <summary>
        /// Same registration and immediate refresh as OnEnable.
        /// </summary>
        private void OnConstruct()
        {
            var c = _p.controllers.GetLastActiveController();

            _p.controllers.AddLastActiveControllerChangedDelegate(OnActiveControllerChanged);
            OnActiveControllerChanged(_p, c);
        }

        private void OnEnable()
        {
            var c = _p.controllers.GetLastActiveController();

            _p.controllers.AddLastActiveControllerChangedDelegate(OnActiveControllerChanged);
            OnActiveControllerChanged(_p, c);
        }

        private void OnDisable()
        {
            if (!ReInput.isReady)
                return;

            if (_p != null)
                _p.controllers.RemoveLastActiveControllerChangedDelegate(OnActiveControllerChanged);
        }

        void Update()
        {
            var c = _p.controllers.GetLastActiveController();

            // Before any controller has been active, the unlocalized textXbox is shown.
            if (c == null)
            {
                _tmp.text = textXbox;
                return;
            }

            // This poll sends only Joystick to the Xbox text and every other type to PC, while the
            // callback sends only Mouse or Keyboard to PC; since this runs every frame, its result
            // stays.
            if (c.type == ControllerType.Joystick)
            {
                UpdateCurrentLanguage(textXbox, localizedXboxTexts);
            }
            else
            {
                UpdateCurrentLanguage(textPc, localizedPCTexts);
            }
        }

        private void OnActiveControllerChanged(Rewired.Player player, Controller controller)
        {
            if (controller == null)
            {
                _tmp.text = textXbox;
                return;
            }

            if (controller.type == ControllerType.Mouse || controller.type == ControllerType.Keyboard)
            {
                UpdateCurrentLanguage(textPc, localizedPCTexts);
            }
            else
            {
                UpdateCurrentLanguage(textXbox, localizedXboxTexts);
            }
        }

        private void UpdateCurrentLanguage(string defaultString, LocalizedString[] localizedStrings)
        {
            var value = defaultString;
            // A null array or English keeps defaultString. Otherwise the loop keeps the last entry
            // matching the current language: German selected with entries German, French, German
            // yields the second German value. No match leaves the default.
            if (localizedStrings != null && _lm.CurrentLanguage != Language.English)
            {
                foreach (var t in localizedStrings)
                {
                    if (t.language == _lm.CurrentLanguage)
                        value = t.value;
                }
            }

            _tmp.text = value;
        }
    }
}
