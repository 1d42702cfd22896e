/*
 * True when any of the AI's available targets belongs to the configured character. When
 * excludeTarget is on, which Reset sets by default, the current target is left out, so some other
 * target of that character must exist. Any stops at the first match.
 */
using System.Linq;
using Rewired;
using UnityEngine;

namespace ZalveLor.Conditions
{
    [CreateAssetMenu(fileName = "TargetsContainCharacterCondition", menuName = "ZalveLor/Conditions/AI Decision/Targets Contain Character Condition")]
    public class TargetsContainCharacterCondition : AIDecisionCondition
    {
        public PlayerController.Character character;
        public bool excludeTarget;

        void Reset()
        {
            excludeTarget = true;
        }

        public override bool Check(PlayerController player)
        {
            var playerAI = player.GetComponentInChildren<AITargetCtrl>();

            var enemies = playerAI.AvailableTargets().Where(t => t.targetPlayer.character == character);

            if (excludeTarget)
            {
                enemies = enemies.Where(t => t != playerAI.currTarget);
            }

            return enemies.Any();
        }
    }
}
