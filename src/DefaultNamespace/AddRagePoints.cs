/*
 * Grants rage points to the player through its ComboController when the state is entered, either
 * permanently or as a temporary amount with delayBeforeReset passed along, then posts a matching
 * message if a ComboMessagesCtrl exists in the scene.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace DefaultNamespace
{
    public class AddRagePoints : PlayerStateAction
    {
        public FsmFloat points;
        public FsmBool temporary;
        public FsmFloat delayBeforeReset;
        
        private ComboController _comboController;
        private ZalveLor.ComboMessagesCtrl _messages;

        public override void OnEnter()
        {
            // While special moves are locked the action returns without Finish, so it stays active
            // until the state exits.
            if (!playerCtrl.SpecialMovesCtrl.AllSpecialMovesUnlocked)
                return;
            
            _comboController = playerCtrl.GetComponentInChildren<ComboController>();
            
            if(_comboController == null)
            {
                Debug.LogError(LogTag + "There is no ComboController on player: " + playerCtrl.name);
                Finish ();
                return;
            }

            if (temporary.Value)
            {
                _comboController.AddTemporaryRagePoints(points.Value, delayBeforeReset.Value);
            }
            else
            {
                _comboController.AddRagePoints(points.Value);
            }
            
            _messages = Object.FindObjectOfType<ZalveLor.ComboMessagesCtrl>();
            if (_messages != null)
            {
                // Example: points 5 with temporary set shows "+ 5 TEMPORARY RAGE".
                _messages.AddMessage("+ " + points.Value + (temporary.Value ? " TEMPORARY RAGE" : " RAGE"));
            }

            Finish ();
        }
    }
}
