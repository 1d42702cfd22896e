/*
 * Compares the sensed player's life with the configured life value using the chosen quantity
 * operator, with the sensed value on the left.
 */
using UnityEngine;

namespace ZalveLor.Conditions
{
	[CreateAssetMenu(fileName = "LifeCondition", 
		menuName = "ZalveLor/Conditions/Sense Player/Life Condition")]
	public class LifeCondition : SensePlayerCondition
	{
		public QuantityCondition quantityCondition;
		public float life;

		public override bool Check(PlayerController currPlayer, PlayerController otherPlayer)
		{
		    switch (quantityCondition)
		    {
                case QuantityCondition.EqualsTo:
                    // Exact float equality, so a life of 2.5 matches only a configured 2.5 and not
                    // 2.49.
                    return life == otherPlayer.life;
                case QuantityCondition.MoreThan:
                    return otherPlayer.life > life;
                case QuantityCondition.MoreEqualsThan:
                    return otherPlayer.life >= life;
		        case QuantityCondition.LessThan:
		            return otherPlayer.life < life;
                case QuantityCondition.LessEqualsThan:
                    return otherPlayer.life <= life;
		    }

		    // Reached only for a quantityCondition value that no case handles.
		    return false;
		}
	}
}
