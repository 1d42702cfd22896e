/*
 * Detects the uppercut input: down with tech held, then up with punch and tech held. Each step is
 * recorded in public flags, which reset 0.4 seconds after the latest step. Once all three flags
 * are set, it spends rage and, if the actions FSM is current, sends the uppercut event and starts
 * the manager's special-move cooldown. Input is ignored while the move is locked, the cooldown
 * runs, or rage is below the minimum.
 */
using System.Collections;
using UnityEngine;

namespace ZalveLor
{
    public class UppercutInputCtrl : PlayerBehaviour
    {
        public bool downPressed;
        public bool upPressed;
        public bool punchPressed;
        public string uppercutFsmEvent;

        private Coroutine _dataResetter;
        private Coroutine _moveCooldownSetter;
        private SpecialMovesManager _movesManager;

        private void OnEnable()
        {
            _movesManager = FindObjectOfType<SpecialMovesManager>();
        }

        private void Update()
        {
            if (!PlayerCtrl.SpecialMovesCtrl.IsSpecialMoveUnlocked(SpecialMovesManager.SpecialMoveType.Uppercut))
            {
                return;
            }

            if (!_movesManager.canPerformAnySpecialMove)
            {
                return;
            }

            if (PlayerCtrl.ComboCtrl.rageLevel < _movesManager.minAdrenalineRequired)
            {
                return;
            }

            var vertical = PlayerCtrl.SpecificInputCtrl.getInput(InputManager.InputAction.MoveVertical);
            var punch    = PlayerCtrl.SpecificInputCtrl.getInput(InputManager.InputAction.Punch) > 0;
            var tech     = PlayerCtrl.SpecificInputCtrl.getInput(InputManager.InputAction.Tech);

            // The down step needs the stick at or below -0.8 with tech held. For example, -0.9
            // qualifies and -0.5 does not.
            if (vertical <= -0.8f && tech > 0 && !downPressed)
            {
                downPressed = true;
                if (_dataResetter != null)
                {
                    StopCoroutine(_dataResetter);
                    _dataResetter = null;
                }

                // Restarting the reset timer gives 0.4 seconds from this step to finish the input.
                _dataResetter = StartCoroutine(LateResetData());
            }

            // The up step needs the down step already done, the stick at or above 0.7, and both
            // punch and tech held. It sets both remaining flags at once.
            if (vertical >= 0.7f && downPressed && punch && tech > 0 && !upPressed && !punchPressed)
            {
                upPressed    = true;
                punchPressed = true;
                if (_dataResetter != null)
                {
                    StopCoroutine(_dataResetter);
                    _dataResetter = null;
                }

                _dataResetter = StartCoroutine(LateResetData());
            }

            if (downPressed && upPressed && punchPressed)
            {
                ResetData();
                // Rage is spent even when another FSM is current and no event is sent.
                PlayerCtrl.ComboCtrl.RemoveRagePoints(_movesManager.minAdrenalineRequired);

                if (PlayerCtrl.FsmCtrl.CurrFsm == PlayerCtrl.actionsFsm)
                {
                    if (_moveCooldownSetter != null)
                    {
                        StopCoroutine(_moveCooldownSetter);
                        _moveCooldownSetter = null;
                    }

                    // StartCoroutine runs up to the first yield, so the gate closes before the
                    // event is sent.
                    _moveCooldownSetter = StartCoroutine(SetMoveCooldown());

                    PlayerCtrl.actionsFsm.SendEvent(uppercutFsmEvent);
                }
            }
        }

        private void ResetData()
        {
            downPressed  = false;
            upPressed    = false;
            punchPressed = false;
        }

        private IEnumerator LateResetData()
        {
            // Clears progress 0.4 seconds after the latest step, unless a new step restarts the
            // timer.
            yield return new WaitForSeconds(.4f);
            ResetData();
        }

        private IEnumerator SetMoveCooldown()
        {
            _movesManager.canPerformAnySpecialMove = false;
            yield return new WaitForSeconds(_movesManager.cooldownBetweenMoves);
            _movesManager.canPerformAnySpecialMove = true;
            _moveCooldownSetter                    = null;
        }
    }
}
