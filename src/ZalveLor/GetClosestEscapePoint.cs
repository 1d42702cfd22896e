/*
 * Stores the EscapePointCtrl object closest to the owning player, picked by
 * Utilities.GetClosestObject over their transforms, into storePoint, then finishes.
 */
namespace ZalveLor
{
	public class GetClosestEscapePoint : PlayerStateAction
	{
		public HutongGames.PlayMaker.FsmGameObject storePoint;

		private EscapePointCtrl[] _escapePoints;

		public override void OnEnter()
		{
			_escapePoints = UnityEngine.Object.FindObjectsOfType<EscapePointCtrl>();
			UnityEngine.Transform closestObject = Utilities.GetClosestObject(playerCtrl.transform, System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Select(_escapePoints, (EscapePointCtrl e) => e.transform)));
			storePoint.Value = closestObject.gameObject;
			Finish();
		}
	}
}
