/*
 * Player component that finds the scene's SpecialMovesManager on enable and exposes one check per
 * special move. Each check only asks the player's SpecialMovesCtrl whether its move type is
 * unlocked, then returns; CheckForPiledriver queries the Stomp type. Update only tests
 * _canListenToInput, and Refresh, from IRefreshable, has an empty body.
 */
using ZalveLor.NewZalveLor.Scripts.Utilities;
using UnityEngine;

namespace ZalveLor
{
    /// <summary>
    ///     Controller class for managing special move input.
    /// </summary>
    public class SpecialMovesInputCtrl : PlayerBehaviour, IRefreshable
    {
        private SpecialMovesManager _movesManager;

        private bool _canListenToInput;

        private void OnEnable()
        {
            // Looked up again on each enable; FindObjectOfType returns null when no active manager
            // exists.
            _movesManager = FindObjectOfType<SpecialMovesManager>();
            _canListenToInput = true;
        }

        void Update()
        {
            if (!_canListenToInput)
                return;
        }

        public void CheckForUppercut()
        {
            if (!PlayerCtrl.SpecialMovesCtrl.IsSpecialMoveUnlocked(SpecialMovesManager.SpecialMoveType.Uppercut))
                return;
        }

        public void CheckForSpinKick()
        {
            if (!PlayerCtrl.SpecialMovesCtrl.IsSpecialMoveUnlocked(SpecialMovesManager.SpecialMoveType.SpinKick))
                return;
        }

        public void CheckForPiledriver()
        {
            if (!PlayerCtrl.SpecialMovesCtrl.IsSpecialMoveUnlocked(SpecialMovesManager.SpecialMoveType.Stomp))
                return;
        }

        public void CheckForTorpedo()
        {
            if (!PlayerCtrl.SpecialMovesCtrl.IsSpecialMoveUnlocked(SpecialMovesManager.SpecialMoveType.Torpedo))
                return;
        }

        public void Refresh()
        {
        }
    }
}
