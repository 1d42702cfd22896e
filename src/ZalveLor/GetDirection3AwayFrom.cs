/*
 * Stores the unit vector pointing from target to the owning player in storeDirection and finishes;
 * equal positions give a zero vector.
 */
namespace ZalveLor
{
	public class GetDirection3AwayFrom : PlayerStateAction
	{
		public HutongGames.PlayMaker.FsmGameObject target;

		public HutongGames.PlayMaker.FsmVector3 storeDirection;

		public override void OnEnter()
		{
			storeDirection.Value = (playerCtrl.transform.position - target.Value.transform.position).normalized;
			Finish();
		}
	}
}
