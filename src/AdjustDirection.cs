/*
 * On entry, mirrors a vector's x so that it points the right way for a chosen entity, then
 * finishes. The entity is the FSM owner-default target; if it or its EntityCtrl is missing, an
 * error is logged and the vector is left as it is. Facing flips x when that entity faces left, and
 * Distance flips it when this player is left of it. Auto uses Facing when the entity is this
 * player and Distance for anyone else.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using ZalveLor;

[ActionCategory("ZalveLor")]
public class AdjustDirection : PlayerStateAction
{
	public enum AdjustType {
		Auto,
		Facing,
		Distance,
	}

	public FsmOwnerDefault player;

	[UIHint(UIHint.Variable)]
	public FsmVector3 vector;

	public AdjustType adjustType;
 
	public override void Reset() {
		vector = null;
		adjustType = AdjustType.Auto;
	}
 
	public override void OnEnter()
	{
		GameObject ownerDefault = this.Fsm.GetOwnerDefaultTarget(player);
		EntityCtrl otherPlayerController = ownerDefault != null ? ownerDefault.gameObject.GetComponent<EntityCtrl>() : null;

		if (ownerDefault == null) {
			Debug.LogError(LogTag + " - " + this.Fsm.ActiveStateName + " - ownerDefault is null");
			Finish();
			return;
		}
		else if (otherPlayerController == null) { 
			Debug.LogError(LogTag + " - " + this.Fsm.ActiveStateName + " - otherPlayerController is null");
			Finish();
			return;
		}

		bool isFlipped = false;
		var type = adjustType;

		// auto determine adjust type
		if (type == AdjustType.Auto) {
			// player is controller
			if (otherPlayerController == this.playerCtrl) {
				type = AdjustType.Facing;
			} // is ai
			else {
				type = AdjustType.Distance;
			}
		}

		if (type == AdjustType.Facing) {
			isFlipped = otherPlayerController.facingRight == false;
		} else if (type == AdjustType.Distance) {
			float delta = playerCtrl.transform.position.x - otherPlayerController.transform.position.x;
			// For example, this player at x 2 and the other at x 5 give a delta of -3, so x is
			// negated. Equal positions leave it unchanged.
			isFlipped = delta < 0;
		}

		
		if (isFlipped == true) {
			Vector3 tmp = vector.Value;
			vector.Value = new Vector3(-tmp.x, tmp.y, tmp.z);
		}
		
		Finish();
	}
}
