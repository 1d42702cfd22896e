/*
 * Stores the SawCtrl object closest to the owner, as chosen by Utilities.GetClosestObject, into
 * storeObject when that variable is set, then finishes.
 */
using ZalveLor.CharacterSpecific;

namespace ZalveLor
{
	public class GetClosestBuzzSaw : HutongGames.PlayMaker.FsmStateAction
	{
		public HutongGames.PlayMaker.FsmGameObject storeObject;

		public override void OnEnter()
		{
			SawCtrl[] saws = UnityEngine.Object.FindObjectsOfType<SawCtrl>();
			UnityEngine.GameObject closestObject = Utilities.GetClosestObject(base.Owner, System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Select(saws, (SawCtrl saw) => saw.gameObject)));
			// A null result logs an error and finishes without touching storeObject.
			if (closestObject == null)
			{
				UnityEngine.Debug.LogError("No gate found");
				Finish();
				return;
			}
			if (!storeObject.IsNone)
			{
				storeObject.Value = closestObject;
			}
			Finish();
		}
	}
}
