/*
 * Takes points away from the rage total of the player's ComboController on entry, logging an error
 * and finishing when the player has none.
 */
using UnityEngine;

namespace ZalveLor
{
    public class RemoveRagePoints : PlayerStateAction
    {
        public HutongGames.PlayMaker.FsmFloat points;

        private ComboController _comboController;

        public override void OnEnter()
        {
            // Searched on the player and its children on each entry.
            _comboController = playerCtrl.GetComponentInChildren<ComboController>();
            if (_comboController == null)
            {
                Debug.LogError(LogTag + "There is no ComboController on player: " + playerCtrl.name);
                Finish();
                return;
            }
            _comboController.RemoveRagePoints(points.Value);
        }
    }
}
