/*
 * Passes only when no GrabTarget component is found on the sensed player or its children;
 * IsGrabbedCondition makes the opposite test.
 */
using UnityEngine;

namespace ZalveLor.Conditions
{
	[CreateAssetMenu(fileName = "ExcludeGrabbedCondition", 
		menuName = "ZalveLor/Conditions/Sense Player/Exclude Grabbed Condition")]
	public class ExcludeGrabbedCondition : SensePlayerCondition
	{

        public override bool Check(PlayerController currPlayer, PlayerController otherPlayer)
        {
            var grabTarget = otherPlayer.GetComponentInChildren<GrabTarget>();

            return grabTarget == null;
        }
	}
}
