/*
 * On entry, turns the owning player toward the target's PlayerController along x, and logs instead
 * when the target is null or destroyed.
 */
namespace ZalveLor
{
	public class FacePlayerOnce : PlayerStateAction
	{
		public HutongGames.PlayMaker.FsmGameObject target;

		private PlayerController _targetPlayer;

		public override void Reset()
		{
			target = null;
		}

		public override void OnEnter()
		{
			try
			{
				_targetPlayer = target.Value.GetComponent<PlayerController>();
			}
			catch (System.NullReferenceException)
			{
				UnityEngine.Debug.LogFormat("{0}{1} - target may be null", LogTag, base.Fsm.ActiveStateName);
			}
			catch (UnityEngine.MissingReferenceException)
			{
				UnityEngine.Debug.LogFormat("{0}{1} - target may was not null but now it is", LogTag, base.Fsm.ActiveStateName);
			}
			// _targetPlayer persists across entries, so when the lookup throws, the target from an
			// earlier entry is still used.
			if (_targetPlayer != null)
			{
				float offsetX = _targetPlayer.transform.position.x - playerCtrl.transform.position.x;
				// An equal x gives an offset of 0, which faces left.
				playerCtrl.facingRight = offsetX > 0f;
			}
		}
	}
}
