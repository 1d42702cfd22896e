/*
 * Activates one group of objects and deactivates the other according to Rewired player 0's last
 * active controller. Mouse or Keyboard selects objectsPc; any other type, or no controller,
 * selects objectsXbox. The choice is applied when enabled, from Rewired's controller-change
 * callback, and again every frame in Update.
 */
using Rewired;
using UnityEngine;

namespace ZalveLor
{
    public class SourceBasedGameObjectActivationCtrl : BaseBehaviour
    {
        public GameObject[] objectsPc;
        public GameObject[] objectsXbox;

        private Rewired.Player _p;

        private void Awake()
        {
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

        private void Update()
        {
            var c = _p.controllers.GetLastActiveController();

            // No controller yet counts as Xbox.
            if (c == null)
            {
                foreach (var o in objectsPc)
                    o.SetActive(false);

                foreach (var o in objectsXbox)
                    o.SetActive(true);

                return;
            }

            if (c.type == ControllerType.Mouse || c.type == ControllerType.Keyboard)
            {
                // Each branch sets the PC group before the Xbox group, so an object listed in both
                // ends up with the Xbox group's state: inactive in this branch, active in the
                // others.
                foreach (var o in objectsPc)
                    o.SetActive(true);

                foreach (var o in objectsXbox)
                    o.SetActive(false);
            }
            else
            {
                foreach (var o in objectsPc)
                    o.SetActive(false);

                foreach (var o in objectsXbox)
                    o.SetActive(true);
            }
        }

        private void OnActiveControllerChanged(Rewired.Player player, Controller controller)
        {
            // Same selection as Update, applied at the moment the controller changes.
            if (controller == null)
            {
                foreach (var o in objectsPc)
                    o.SetActive(false);

                foreach (var o in objectsXbox)
                    o.SetActive(true);

                return;
            }

            if (controller.type == ControllerType.Mouse || controller.type == ControllerType.Keyboard)
            {
                foreach (var o in objectsPc)
                    o.SetActive(true);

                foreach (var o in objectsXbox)
                    o.SetActive(false);
            }
            else
            {
                foreach (var o in objectsPc)
                    o.SetActive(false);

                foreach (var o in objectsXbox)
                    o.SetActive(true);
            }
        }
    }
}
