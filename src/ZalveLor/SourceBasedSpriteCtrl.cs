/*
 * Swaps a SpriteRenderer's sprite between PC and Xbox art from Rewired player 0's last active
 * controller. It applies the choice on enable, on every controller-change callback, and again each
 * frame; the callback is removed on disable while Rewired is ready.
 */
using Rewired;
using UnityEngine;

namespace ZalveLor
{
    /// <summary>
    ///     The <code>SourceBasedSpriteCtrl</code> component displays a separate sprite based on the last active controller 
    ///     connected to the game.
    /// 
    ///     Requires the <code>SpriteRenderer</code> component.
    /// </summary>
    [RequireComponent(typeof(SpriteRenderer))]
    public class SourceBasedSpriteCtrl : BaseBehaviour
    {
        public Sprite spritePc;
        public Sprite spriteXbox;

        private SpriteRenderer _sr;
        private Coroutine _listenerEnabler;

        private Rewired.Player _p;

        private void Awake()
        {
            _sr = GetComponent<SpriteRenderer>();
            _p = ReInput.players.GetPlayer(0);
        }

        /// <summary>
        /// Same registration and immediate apply as OnEnable.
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

            // No controller yet shows the Xbox sprite. Past that, this poll gives Xbox only for
            // Joystick and PC for every other type, while the callback gives PC only for Mouse or
            // Keyboard; the per-frame result is what stays on screen.
            if (c == null)
            {
                _sr.sprite = spriteXbox;
            }
            else if (c.type == ControllerType.Joystick)
            {
                _sr.sprite = spriteXbox;
            } else
            {
                _sr.sprite = spritePc;
            }
        }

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
            } else
            {
                _sr.sprite = spriteXbox;
            }
        }
    }
}
