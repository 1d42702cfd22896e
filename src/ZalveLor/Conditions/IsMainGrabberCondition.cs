/*
 * Passes when the sensed player has a GrabTarget in its hierarchy whose grabber is the current
 * player, so a target held by anyone else fails.
 */
using UnityEngine;

namespace ZalveLor.Conditions
{
	[CreateAssetMenu(fileName = "IsMainGrabberCondition", 
		menuName = "ZalveLor/Conditions/Sense Player/Is Main Grabber Condition")]
	public class IsMainGrabberCondition : SensePlayerCondition
	{
        public override bool Check(PlayerController currPlayer, PlayerController otherPlayer)
        {
            var grabTarget = otherPlayer.GetComponentInChildren<GrabTarget>();

            return grabTarget != null && grabTarget.grabber == currPlayer;
        }
    }
}
