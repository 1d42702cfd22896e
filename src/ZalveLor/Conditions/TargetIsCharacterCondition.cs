/*
 * Checks whether the AI's current target belongs to the configured character. The AITargetCtrl is
 * found in the player's children, and with no current target the result is false.
 */
using Rewired;
using UnityEngine;
using ZalveLor.Sensors;

namespace ZalveLor.Conditions
{
    [CreateAssetMenu(fileName = "TargetIsCharacterCondition", menuName = "ZalveLor/Conditions/AI Decision/Target Is Character Condition")]
    public class TargetIsCharacterCondition : AIDecisionCondition
    {
        public PlayerController.Character character;

        public override bool Check(PlayerController player)
        {
            var playerAI = player.GetComponentInChildren<AITargetCtrl>();
            
            return (playerAI.currTarget != null && playerAI.currTarget.targetPlayer.character == character);
        }
    }
}
