/*
 * Passes when a GrabTarget component is found on the sensed player or any of its children, the
 * reverse of ExcludeGrabbedCondition.
 */
using UnityEngine;

namespace ZalveLor.Conditions
{
	[CreateAssetMenu(fileName = "IsGrabbedCondition", 
		menuName = "ZalveLor/Conditions/Sense Player/Is Grabbed Condition")]
	public class IsGrabbedCondition : SensePlayerCondition
	{
        public override bool Check(PlayerController currPlayer, PlayerController otherPlayer)
        {
            var grabTarget = otherPlayer.GetComponentInChildren<GrabTarget>();

            return grabTarget != null;
        }
    }
}
