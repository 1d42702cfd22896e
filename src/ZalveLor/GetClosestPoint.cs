/*
 * Finds the PointCtrl object closest to the owning player and writes its position into
 * storePosition when that variable is set. When Utilities.GetClosestObject returns null, it sends
 * eventNotFound instead. It finishes either way.
 */
namespace ZalveLor
{
	public class GetClosestPoint : PlayerStateAction
	{
		public HutongGames.PlayMaker.FsmVector3 storePosition;

		public HutongGames.PlayMaker.FsmEvent eventNotFound;

		public override void OnEnter()
		{
			UnityEngine.GameObject[] targets = System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Select(UnityEngine.Object.FindObjectsOfType<PointCtrl>(), (PointCtrl point) => point.gameObject));
			UnityEngine.GameObject closestObject = Utilities.GetClosestObject(playerCtrl.gameObject, targets);
			if (closestObject == null)
			{
				base.Fsm.Event(eventNotFound);
				Finish();
			}
			else
			{
				if (!storePosition.IsNone)
				{
					storePosition.Value = closestObject.transform.position;
				}
				Finish();
			}
		}
	}
}
