/*
 * Swaps a UI Image's sprite between spritePc and spriteXbox based on Rewired player 0's last
 * active controller. Mouse or Keyboard gives spritePc; any other type, or no controller, gives
 * spriteXbox. It applies on enable, on each controller-change callback, and by polling every frame
 * in Update. The callback is removed on disable when Rewired is ready.
 */
using Rewired;
using UnityEngine;
using UnityEngine.UI;

namespace ZalveLor
{
    /// <summary>
    ///     The <code>SourceBasedImageCtrl</code> component displays a separate image based on the last active controller 
    ///     connected to the game.
    /// 
    ///     Requires the <code>Image</code> component.
    /// </summary>
    [RequireComponent(typeof(Image))]
    public class SourceBasedImageCtrl : BaseBehaviour
    {
        public Sprite spritePc;
        public Sprite spriteXbox;

        private Image _sr;
        private Coroutine _listenerEnabler;

        private Rewired.Player _p;

        private void Awake()
        {
            _sr = GetComponent<Image>();
            _p = ReInput.players.GetPlayer(0);
        }

        /// <summary>
        /// Repeats OnEnable's registration and immediate apply.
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

        private void Update()
        {
            var c = _p.controllers.GetLastActiveController();

            // Until any controller has been active, the Xbox sprite is shown.
            if (c == null)
            {
                _sr.sprite = spriteXbox;
                return;
            }

            if (c.type == ControllerType.Mouse || c.type == ControllerType.Keyboard)
            {
                _sr.sprite = spritePc;
            }
            else
            {
                _sr.sprite = spriteXbox;
            }
        }

        /// <summary>
        /// Uses the same Mouse or Keyboard test as Update, so both paths agree.
        /// </summary>
        private void OnActiveControllerChanged(Rewired.Player player, Controller controller)
        {
            if (controller == null)
            {
                _sr.sprite = spriteXbox;
                return;
            }

            if (controller.type == ControllerType.Mouse || controller.type == ControllerType.Keyboard)
            {
                _sr.sprite = spritePc;
            }
            else
            {
                _sr.sprite = spriteXbox;
            }
        }
    }
}
