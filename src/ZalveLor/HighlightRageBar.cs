/*
 * On entering, finds the rage bar whose controller belongs to a player with this player's name and
 * fires its Start animator trigger.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using System.Linq;

namespace ZalveLor
{
    public class HighlightRageBar : PlayerStateAction
    {
        Animator _rageLevelHolder;

        public override void OnEnter()
        {
            var rageBarControllers = Object.FindObjectsOfType<RageBarController>();

            // SingleOrDefault throws if two controllers match; when none matches, a warning is
            // logged and the action finishes.
            var rageBarController = rageBarControllers.SingleOrDefault(c => c.playerController.name == playerCtrl.name);
            if(rageBarController == null)
            {
                Debug.Log(LogTag+"[WARNING] could not get rage bar controller on player "+playerCtrl.name);
                Finish();
                return;
            }

            _rageLevelHolder = rageBarController.GetComponent<Animator>();

            _rageLevelHolder.ResetTrigger("Start");
            _rageLevelHolder.SetTrigger("Start");
        }
    }
}
