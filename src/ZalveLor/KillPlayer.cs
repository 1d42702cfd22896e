/*
 * On entering, calls Die on the target's PlayerController and, when destroyInstance is set,
 * releases its object to the pool under "Everything". A target without the controller is logged
 * instead.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace ZalveLor
{
	public class KillPlayer : PlayerStateAction
	{
		public FsmOwnerDefault targetPlayer;

		public FsmBool destroyInstance;

		private PlayerController _targetPlayer;

		public override void OnEnter()
		{
			_targetPlayer = base.Fsm.GetOwnerDefaultTarget(targetPlayer).GetComponent<PlayerController>();
			if (_targetPlayer == null)
			{
				Debug.LogError(LogTag + "No PlayerController was found on target player");
			}
			else
			{
				_targetPlayer.Die();
				if (destroyInstance.Value)
				{
					PoolManager.release(_targetPlayer.gameObject, "Everything");
				}
			}
		}
	}
}
