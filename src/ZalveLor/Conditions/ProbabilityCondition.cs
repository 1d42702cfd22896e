/*
 * Passes at random: each call draws a float from 0 to 1 and passes when it is at most chance, so
 * 0.25 passes about a quarter of calls.
 */
using UnityEngine;

namespace ZalveLor.Conditions
{
	[CreateAssetMenu(fileName = "NewProbabilityCondition", 
		menuName = "ZalveLor/Conditions/Sense Player/Probability Condition")]
	public class ProbabilityCondition : SensePlayerCondition 
	{
        [Range(0, 1)]
        public float chance;

        public override bool Check(PlayerController currPlayer, PlayerController otherPlayer)
        {
            var ran = Random.Range(0f, 1f);

            return ran <= chance;
        }
	}
}
