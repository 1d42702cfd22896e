/*
 * Grants rage points on state entry when all special moves are unlocked and the player's bonus
 * special move is valid and either equals compareWith or anyComboAllowed is on. The points go to
 * the ComboController under the player. They go through AddTemporaryRagePoints with
 * delayBeforeReset when temporary is set, or through AddRagePoints otherwise. A message such as "+
 * 10 TEMPORARY RAGE" is posted when a ComboMessagesCtrl exists.
 */
using HutongGames.PlayMaker;
using UnityEngine;


namespace ZalveLor
{
    public class AddRageIfSpecialBonus : PlayerStateAction
    {
        public FsmFloat adrenalinePoints;
        public SpecialMovesManager.SpecialMoveType compareWith;
        public FsmBool anyComboAllowed;
        public FsmBool temporary;
        public FsmFloat delayBeforeReset;
        private ComboController _m;
        ComboMessagesCtrl _messages;

        public AddRageIfSpecialBonus()
        {
        }

        public override void OnEnter()
        {
            if (!playerCtrl.SpecialMovesCtrl.AllSpecialMovesUnlocked)
            {
                return;
            }

            if (playerCtrl.SpecialMovesCtrl.isBonusSpecialMoveValid)
            {
                bool wasAnyComboAllowed = anyComboAllowed.Value;
                bool wasAMatch = playerCtrl.SpecialMovesCtrl.currentBonusSpecialMove == compareWith;

                if (wasAnyComboAllowed || wasAMatch)
                {
                    // The ComboController lookup happens only once a bonus qualifies; without one
                    // the action logs and finishes with nothing added.
                    _m = playerCtrl.gameObject.GetComponentInChildren<ComboController>();

                    if (_m == null)
                    {
                        Debug.Log("No ComboController in player.");
                        Finish();
                        return;
                    }

                    if (temporary.Value)
                    {
                        _m.AddTemporaryRagePoints(adrenalinePoints.Value, delayBeforeReset.Value);
                    }
                    else
                    {
                        _m.AddRagePoints(adrenalinePoints.Value);
                    }

                    _messages = GameObject.FindObjectOfType<ComboMessagesCtrl>();

                    if (_messages != null)
                    {
                        _messages.AddMessage("+ " + adrenalinePoints.Value + (temporary.Value ? " TEMPORARY RAGE" : " RAGE"));
                    }
                }
            }

            Finish();
        }
    }
}
