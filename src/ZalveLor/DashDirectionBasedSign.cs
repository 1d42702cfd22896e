/*
 * Sets the sign of a vector variable's x from a dash direction: Right makes x positive, any other
 * direction negative. The result is flipped unless sameFacing is set.
 */
using UnityEngine;
using HutongGames.PlayMaker;

namespace ZalveLor {
public class DashDirectionBasedSign : FsmStateAction {
	[ObjectType(typeof(DashCtrl.DashDirection))]
	public FsmEnum targetValue;
	
	public FsmBool sameFacing;
	public FsmVector3 value;

	public override void OnEnter () {
		DashCtrl.DashDirection source = (DashCtrl.DashDirection) targetValue.Value;		
		Vector3 signedValue = value.Value;

		signedValue.x = (source == DashCtrl.DashDirection.Right ? Mathf.Abs(signedValue.x) : -Mathf.Abs(signedValue.x));

		if(!sameFacing.Value){
			signedValue.x = -signedValue.x;
		}

		value.Value = signedValue;
	}
}
}
