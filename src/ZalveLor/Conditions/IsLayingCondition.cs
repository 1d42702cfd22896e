/*
 * Passes when the sensed player's laying value equals the configured Laying.Side; a null sensed
 * player is reported through an error log naming this condition's type.
 */
using UnityEngine;

namespace ZalveLor.Conditions
{
	[CreateAssetMenu(fileName = "IsLayingCondition", 
		menuName = "ZalveLor/Conditions/Sense Player/Is Laying Condition")]
	public class IsLayingCondition : SensePlayerCondition 
	{
        public Laying.Side side;

        public override bool Check(PlayerController currPlayer, PlayerController otherPlayer)
        {
            if (otherPlayer == null)
            {
                Debug.LogErrorFormat("{0} - otherPlayer is not supposed to be null", GetType());
            }

            return otherPlayer.laying == side;
        }
    }
}
