/*
 * Raises EvasionPerformed once per gesture when Player 1 holds Tech while pulling the vertical
 * stick down. Availability is read from the save game on enable. It turns on whenever the
 * G_Rhino_Transformed identifier is saved, without reading the saved value. The two timestamps
 * record the game time of the latest frame each input was held, and the gesture fires only when
 * they lie within 0.1 of each other.
 */
using ZalveLor.NewZalveLor.Scripts.Utilities;
using ZalveLor.SaveGame;
using UnityEngine;

namespace ZalveLor
{
    public class EvasionPerformedEventArgs : System.EventArgs
    {

    }

    public class EvasionCtrl : PlayerBehaviour
    {
        public event System.EventHandler<EvasionPerformedEventArgs> EvasionPerformed;

        public bool EvasionAvailable { get; set; }

        private float _techOkTime;
        private float _stickOkTime;
        private bool _eventSent;

        /// <summary>
        /// Availability is reloaded on every enable, so a false save value turns it back off.
        /// </summary>
        private void OnEnable()
        {
            EvasionAvailable = SaveGameManager.LoadIdentifier<bool>(SaveGameIdentifier.G_Rhino_Transformed, false);
            SaveGameManager.BooleanIdSaved += OnBooleanIdSaved;
        }

        private void OnDisable()
        {
            SaveGameManager.BooleanIdSaved -= OnBooleanIdSaved;
        }

        private void OnBooleanIdSaved(ZalveLor.SaveGame.BoolIdSavedEventArgs arg)
        {
            if (arg.id == SaveGameIdentifier.G_Rhino_Transformed)
            {
                EvasionAvailable = true;
            }
        }

        private void Update()
        {
            if (!EvasionAvailable) {
                return;
            }

            // Input is always read from the Player1 source, whichever player owns this component.
            bool techPressed = InputManager.GetInput(InputManager.InputSource.Player1, InputManager.InputAction.Tech) > 0;
            bool techReleased = InputManager.GetInput(InputManager.InputSource.Player1, InputManager.InputAction.Tech) <= 0;
            bool stickPulledDown = InputManager.GetInput(InputManager.InputSource.Player1, InputManager.InputAction.MoveVertical) < 0;
            bool stickPulledUp = InputManager.GetInput(InputManager.InputSource.Player1, InputManager.InputAction.MoveVertical) >= 0;

            // The gesture re-arms only once Tech is released and the stick is neutral or up, so
            // holding both sends a single event.
            if (techReleased && stickPulledUp) {
                _eventSent = false;
            }

            if (techPressed) {
                _techOkTime = Utilities.GetCurrentGameTime();
            }
            if (stickPulledDown) {
                _stickOkTime = Utilities.GetCurrentGameTime();
            }

            // Both inputs must still be held on this frame, not just have been held recently.
            if (techPressed && stickPulledDown && !_eventSent && Mathf.Abs(_stickOkTime - _techOkTime) <= 0.1f) {
                _eventSent = true;
                if (EvasionPerformed != null) {
                    EvasionPerformed(this, new EvasionPerformedEventArgs());
                }
            }
        }
    }
}
