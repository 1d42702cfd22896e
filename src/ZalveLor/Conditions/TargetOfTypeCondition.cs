/*
 * True when the AI's current target has the configured TargetLock.Position. With no current target
 * it returns false before reading the position.
 */
using Rewired;
using UnityEngine;

namespace ZalveLor.Conditions
{
    [CreateAssetMenu(fileName = "TargetOfTypeCondition", menuName = "ZalveLor/Conditions/AI Decision/Target Of Type Condition")]
    public class TargetOfTypeCondition : AIDecisionCondition
    {
        public TargetLock.Position targetType;

        public override bool Check(PlayerController player)
        {
            var playerAI = player.GetComponentInChildren<AITargetCtrl>();

            return (null != playerAI.currTarget && playerAI.currTarget.position == targetType);
        }
    }
}
