/*
 * Finds the target's PlayerController once on entry. On each update it faces the owning player
 * toward that target along x, or by the sign of directionIfTargetNull.x when there is no target.
 */
namespace ZalveLor
{
	public class FacePlayerOrDirection : PlayerStateAction
	{
		public HutongGames.PlayMaker.FsmGameObject target;

		public HutongGames.PlayMaker.FsmVector3 directionIfTargetNull;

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
		}

		public override void OnUpdate()
		{
			// Unity's null check treats a target destroyed after entry as null, so the fallback
			// direction takes over.
			if (_targetPlayer != null)
			{
				float offsetX = _targetPlayer.transform.position.x - playerCtrl.transform.position.x;
				playerCtrl.facingRight = offsetX > 0f;
			}
			else
			{
				// An x of 0 or less faces left.
				playerCtrl.facingRight = directionIfTargetNull.Value.x > 0f;
			}
		}
	}
}
