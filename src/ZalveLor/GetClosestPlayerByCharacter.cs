/*
 * PlayMaker action that stores the GameObject of the nearest PlayerController whose character
 * equals targetCharacter, measured from this action's player, then finishes.
 */
using HutongGames.PlayMaker;
using UnityEngine;
using System.Linq;

namespace ZalveLor
{
    public class GetClosestPlayerByCharacter : PlayerStateAction
    {
        public FsmGameObject storeValue;
        public PlayerController.Character targetCharacter;
        public override void OnEnter()
        {
            // Stores null when none match; the action's own player counts at distance zero if its
            // character matches.
            storeValue.Value = Object.FindObjectsOfType<PlayerController>()
                .Where(p => p != null)
                .Where(p => p.character == targetCharacter)
                .OrderBy(p => Vector3.Distance(playerCtrl.transform.position, p.transform.position))
                .Select(p => p.gameObject)
                .FirstOrDefault();
            
            Finish();
        }
    }
}
