/*
 * Each frame, sets x velocity to horizontal input times multiplier.x, either directly or eased
 * from the current x velocity. The rigidbody's own y and z are copied back, and multiplier.y and
 * multiplier.z are not used.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace ZalveLor {
    public class TargetVelocityAirborne : PlayerStateAction {
	    /// <summary>
	    /// Steers horizontal airborne speed from this player's horizontal input while keeping y and z
	    /// from physics.
	    /// </summary>
	    public FsmVector3 multiplier;
	    public FsmFloat valueUpdateTime;
	    public FsmBool smooth;

	    private Vector3 _tmpMul;

	    public override void OnEnter()
	    {
		    _tmpMul = multiplier.Value;
	    }

	    public override void OnUpdate()
	    {
		    _tmpMul = multiplier.Value;
		    var hor = playerCtrl.inputCtrl.getInput(InputManager.InputAction.MoveHorizontal);
		    var targetX = hor * _tmpMul.x;

		    if (smooth.Value) {
			    // Mathf.SmoothStep clamps its third argument to 0..1 and eases between the values.
			    // Example: current 0, target 4 and valueUpdateTime 0.5 give 2. A value of 1 or
			    // more reaches the target at once.
			    _tmpMul.x = Mathf.SmoothStep(
				    playerCtrl.rigidbody.velocity.x,
				    targetX,
				    valueUpdateTime.Value);
		    } else {
			    _tmpMul.x = targetX;
		    }

		    _tmpMul.y = playerCtrl.rigidbody.velocity.y;
		    _tmpMul.z = playerCtrl.rigidbody.velocity.z;

		    playerCtrl.rigidbody.velocity = _tmpMul;
	    }
    }
}
