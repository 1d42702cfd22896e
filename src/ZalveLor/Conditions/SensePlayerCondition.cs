/*
 * Base asset for conditions that judge a sensed player against the current player.
 */
using UnityEngine;
using ZalveLor.Conditions;

namespace ZalveLor.Conditions
{
	public abstract class SensePlayerCondition : ScriptableObject {
		public abstract bool Check(PlayerController currPlayer, PlayerController otherPlayer);
	}
}
