/*
 * Keeps the unlock state of every special move type and a short-lived bonus move choice. Awake
 * fills a dictionary with every SpecialMoveType set to false, then unlocks them all if the save
 * game's all-specials flag is set. Unlocks raise events through SpecialMovesManager.Instance,
 * except for silent single unlocks and SetAllSpecialsUnlocked. SetCurrentBonusSpecialMove marks a
 * bonus move valid and restarts a 2.3-second timer that clears it.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ZalveLor.SaveGame;
using UnityEngine;
using UnityEngine.Serialization;

namespace ZalveLor.NewZalveLor.Scripts.Controllers
{
    [RequireComponent(typeof(FsmCtrl))]
    public class SpecialMovesFsmCtrl : BaseBehaviour
    {

        #region PUBLIC_VARIABLES
        
        /// <summary>
        /// Bonus
        /// </summary>

        public bool isBonusSpecialMoveValid;
        /// <summary>
        /// Read together with isBonusSpecialMoveValid, which is true only for 2.3 seconds after
        /// each SetCurrentBonusSpecialMove call.
        /// </summary>
        public SpecialMovesManager.SpecialMoveType currentBonusSpecialMove;
        public SpecialMovesManager.SpecialMoveType[] additionalBonusSpecialMoves;
        
        /// <summary>
        /// Holds one entry for each SpecialMoveType value from Awake on, so lookups by a defined
        /// move find a key.
        /// </summary>
        public Dictionary<SpecialMovesManager.SpecialMoveType, bool> specialMovesUnlocks;

        #endregion

        #region PRIVATE_VARIABLES

        private Coroutine _moveInvalidator;
        private bool _allSpecialsUnlocked;

        #endregion

        #region PROPERTIES
        
        public bool AllSpecialMovesUnlocked {
            // True only when every entry is unlocked.
            get { return specialMovesUnlocks.All(u => u.Value); }
        }
        
        #endregion
        #region UNITY_CALLBACKS

        // Use this for initialization
        void Awake()
        {
            specialMovesUnlocks = new Dictionary<SpecialMovesManager.SpecialMoveType, bool>();

            InitSpecialMovesDictionary();

            // A missing save entry defaults to false, which leaves every move locked.
            _allSpecialsUnlocked = SaveGameManager.LoadIdentifier<bool>(SaveGameIdentifier.G_All_Specials_Unlocked, false);

            if (_allSpecialsUnlocked)
            {
                // Unlocks without raising events, for restoring saved state.
                SetAllSpecialsUnlocked();
            }
        }

        #endregion

        #region PRIVATE_UTILS

        private void InitSpecialMovesDictionary()
        {
            foreach (SpecialMovesManager.SpecialMoveType move in System.Enum.GetValues(typeof(SpecialMovesManager.SpecialMoveType)))
            {
                specialMovesUnlocks.Add(move, false);
            }
        }

        #endregion

        #region INTERFACE

        public void SetAllSpecialsUnlocked()
        {
            foreach (SpecialMovesManager.SpecialMoveType move in System.Enum.GetValues(typeof(SpecialMovesManager.SpecialMoveType)))
            {
                specialMovesUnlocks[move] = true;
            }	
        }

        public void UnlockAllSpecialMoves()
        {
            foreach (SpecialMovesManager.SpecialMoveType move in System.Enum.GetValues(typeof(SpecialMovesManager.SpecialMoveType)))
            {
                specialMovesUnlocks[move] = true;
            }
            // Unlike SetAllSpecialsUnlocked, this raises one all-unlocked event after the loop.
            SpecialMovesManager.Instance.InvokeAllSpecialMovesUnlockedEvent();
        }

        public bool IsSpecialMoveUnlocked(SpecialMovesManager.SpecialMoveType move)
        {
            return specialMovesUnlocks[move];
        }

        public void UnlockSpecialMove(string move, bool silent = false)
        {
            // Enum.Parse is case-sensitive and throws on a name that is no SpecialMoveType member.
            UnlockSpecialMove((SpecialMovesManager.SpecialMoveType) System.Enum.Parse(typeof(SpecialMovesManager.SpecialMoveType), move), silent);
        }

        public void UnlockSpecialMove(SpecialMovesManager.SpecialMoveType move, bool silent = false)
        {
            specialMovesUnlocks[move] = true;

            // A silent unlock still sets the flag and only skips the event.
            if (silent)
            {
                return;
            }

            SpecialMovesManager.Instance.InvokeSpecialMoveUnlockedEvent(move);
        }
        
        public void SetCurrentBonusSpecialMove(SpecialMovesManager.SpecialMoveType move, SpecialMovesManager.SpecialMoveType[] additionalMoves = null)
        {
            currentBonusSpecialMove = move;
            additionalBonusSpecialMoves = additionalMoves;
            isBonusSpecialMoveValid = true;
        
            if (_moveInvalidator != null)
            {
                // A new bonus move restarts the 2.3-second window instead of ending at the earlier
                // deadline.
                StopCoroutine(_moveInvalidator);
                _moveInvalidator = null;
            }
        
            _moveInvalidator = StartCoroutine(SetBonusSpecialMoveInvalid());
        }

        private IEnumerator SetBonusSpecialMoveInvalid()
        {
            yield return new WaitForSeconds(2.3f);
            isBonusSpecialMoveValid = false;
            // Cleared so the next call sees no running timer.
            _moveInvalidator = null;
        }
        
        #endregion

        #region EVENT_HANDLERS

        #endregion
    }
}
