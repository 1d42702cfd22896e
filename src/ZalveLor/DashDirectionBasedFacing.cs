/*
 * On entry, faces the player right when the chosen dash direction is Right and left otherwise,
 * reversed if oppositeFacing is set, then finishes.
 */
using UnityEngine;
using HutongGames.PlayMaker;

namespace ZalveLor {
public class DashDirectionBasedFacing : PlayerStateAction{
	[ObjectType(typeof(DashCtrl.DashDirection))]
	public FsmEnum targetDirection;
	public FsmBool oppositeFacing;

	public override void OnEnter(){
		playerCtrl.facingRight = (DashCtrl.DashDirection)targetDirection.Value == DashCtrl.DashDirection.Right;
		if(oppositeFacing.Value){
			playerCtrl.facingRight = !playerCtrl.facingRight;
		}
		Finish();
	}
}
}
