/*
 * Writes the configured value into a vector variable, mirrored on x when the target player counts
 * as facing left. The adjust type decides how that is judged: by the target's own facing, or by
 * which side of it this action's player stands on. Auto picks facing for the action's own player
 * and distance for any other player. The action finishes in the same entry.
 */
using UnityEngine;
using HutongGames.PlayMaker;

[ActionCategory("ZalveLor")]
public class SetAdjustedVector : PlayerStateAction
{
	public FsmOwnerDefault player;

	public FsmVector3 vector;

	public FsmVector3 value;

	public AdjustType adjustType;

    public enum AdjustType
    {
        Auto,
        Facing,
        Distance,
    }

	public override void Reset()
	{
		vector = null;
		value = Vector3.zero;
	}
	
	public override void OnEnter()
	{
		var go =  Fsm.GetOwnerDefaultTarget(player);
		var ctrl = go.gameObject.GetComponent<PlayerController>();

		var shouldBeFlipped = false;
		var type = adjustType;
		
		if (type == AdjustType.Auto)
		{
			// Resolved on each entry; the serialized field keeps Auto.
			type = (ctrl == this.playerCtrl) ? AdjustType.Facing : AdjustType.Distance;
		}

		if (type == AdjustType.Facing)
		{
			shouldBeFlipped = !ctrl.facingRight;
		}
		else if (type == AdjustType.Distance)
		{
			// Example: this player at x 2 and the target at x 5 gives -3, so a value of (1, 0, 0)
			// is written as (-1, 0, 0). Equal positions give 0 and no flip.
			var offsetDistance = this.playerCtrl.transform.position.x - ctrl.transform.position.x;
			shouldBeFlipped = offsetDistance < 0;
		}

		var finalValue = value.Value;

		if (shouldBeFlipped)
		{
			finalValue = new Vector3(-finalValue.x, finalValue.y, finalValue.z);
		}

		vector.Value = finalValue;
		Finish();
	}
}
