/*
 * Keeps a TextMeshPro label showing PC or Xbox text, localized when possible, according to Rewired
 * player 0's last active controller. Awake caches the text component, the LocalizationManager and
 * the player. Enabling registers a controller-change callback and applies the current controller
 * at once; disabling removes the callback when Rewired is still ready. Update re-applies the
 * choice every frame, so the label also follows language changes.
 */
using ZalveLor.Localization;
using Rewired;
using TMPro;
using UnityEngine;

namespace ZalveLor
{
    /// <summary>
    ///     The <code>SourceBased3DTextCtrl</code> component displays a separate message based on the last active controller 
    ///     connected to the game. Used on 3D objects. 
    /// </summary>
    [RequireComponent(typeof(TextMeshPro))]
    public class SourceBased3DTextCtrl : BaseBehaviour
    {
        [TextArea]
        public string textPc;
        public LocalizedString[] localizedPCTexts;
        [TextArea]
        public string textXbox;
        public LocalizedString[] localizedXboxTexts;

        private TextMeshPro _tmp;
        private Coroutine _listenerEnabler;

        private Rewired.Player _p;
        private LocalizationManager _lm;

        private void Awake()
        {
            _tmp = GetComponent<TextMeshPro>();

            _lm = FindObjectOfType<LocalizationManager>();
            _p = ReInput.players.GetPlayer(0);
        }

        /// <summary>
        /// Does the same registration and immediate refresh as OnEnable.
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

            // With no active controller yet, the raw textXbox is shown without localization.
            if (c == null)
            {
                _tmp.text = textXbox;
                return;
            }

            // Only Joystick selects the Xbox text here and any other type selects PC, whereas the
            // callback selects PC only for Mouse or Keyboard; this per-frame pass has the last
            // word.
            if (c.type == ControllerType.Joystick)
            {
                UpdateCurrentLanguage(textXbox, localizedXboxTexts);
            } else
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
            } else
            {
                UpdateCurrentLanguage(textXbox, localizedXboxTexts);
            }
        }

        private void UpdateCurrentLanguage(string defaultString, LocalizedString[] localizedStrings)
        {
            var value = defaultString;
            // English, or a null array, keeps the default text. Otherwise the last entry matching
            // the current language wins: with French selected and entries German then French, the
            // French value is shown. No match keeps the default.
            if (localizedStrings != null && _lm.CurrentLanguage != Language.English)
            {
                foreach(var t in localizedStrings)
                {
                    if (t.language == _lm.CurrentLanguage)
                        value = t.value;
                }
            }

            _tmp.text = value;
        }
    }
}
