/*
 * Mirrors the player's skeleton animation horizontally while the state is active, by negating its
 * local x scale on entry and restoring the saved value on exit.
 */
namespace ZalveLor
{
	public class FlipSkeletonFacing : PlayerStateAction
	{
		private float _oldScale;

		public override void OnEnter()
		{
			UnityEngine.Vector3 localScale = playerCtrl.SkeletonAnimation.transform.localScale;
			_oldScale = localScale.x;
			localScale.x = 0f - localScale.x;
			playerCtrl.SkeletonAnimation.transform.localScale = localScale;
		}

		public override void OnExit()
		{
			UnityEngine.Vector3 localScale = playerCtrl.SkeletonAnimation.transform.localScale;
			// Restores the saved value rather than negating again, so any x scale change made
			// during the state is overwritten.
			localScale.x = _oldScale;
			playerCtrl.SkeletonAnimation.transform.localScale = localScale;
		}
	}
}
