/*
 * Stores the GateCtrl object closest to the owner into storeObject when that variable is set, then
 * finishes; a null result logs an error instead.
 */
namespace ZalveLor
{
	public class GetClosestGate : HutongGames.PlayMaker.FsmStateAction
	{
		public HutongGames.PlayMaker.FsmGameObject storeObject;

		public override void OnEnter()
		{
			GateCtrl[] gates = UnityEngine.Object.FindObjectsOfType<GateCtrl>();
			UnityEngine.GameObject closestObject = Utilities.GetClosestObject(base.Owner, System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Select(gates, (GateCtrl gate) => gate.gameObject)));
			if (closestObject == null)
			{
				UnityEngine.Debug.LogError("No gate found");
				Finish();
			}
			else if (!storeObject.IsNone)
			{
				storeObject.Value = closestObject;
			}
			Finish();
		}
	}
}
