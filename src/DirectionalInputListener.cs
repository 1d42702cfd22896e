/*
 * Each update, reads the movement stick and writes the sign of each axis into the direction
 * variable and the player's target velocity. It can also turn the player. It then sends the idle,
 * horizontal-greater or vertical-greater event depending on which axis dominates.
 */
using UnityEngine;
using ZalveLor;
using HutongGames.PlayMaker;

[ActionCategory("ZalveLor")]
public class DirectionalInputListener : PlayerStateAction {
	public FsmEvent horizontalGreaterEvent;
	public FsmEvent verticalGreaterEvent;
	public FsmEvent idleEvent;

	public FsmBool onlyIfTowardsFacing;
	public FsmBool dontOverrideY;
	public FsmVector3 direction;
	
	public FsmBool updateFacing;

	public FsmBool waitAnimationEnd;
	
	protected BaseInputController inputCtrl;

	private bool _usingDpad;

	private const float DefaultHorizontalDeadZone = 0.3f;
	private const float DefaultVerticalDeadZone = 0.45f;

	public override void Reset()
	{
		horizontalGreaterEvent = null;
		verticalGreaterEvent = null;
		idleEvent = null;
		direction = null;
		
		updateFacing = true;
		waitAnimationEnd = false;
	}

	public override void OnEnter()
	{
		inputCtrl = playerCtrl.GetComponent<BaseInputController>();
		
	}
	
	public override void OnExit(){
		// Facing is settled from the stick on exit; zero input keeps the current facing.
		if(waitAnimationEnd.Value){
			var horiz = inputCtrl.getInput(InputManager.InputAction.MoveHorizontal);
			if(horiz != 0) playerCtrl.facingRight = horiz > 0;
		}
	}
	
	public override void OnUpdate(){
		var horizontal = inputCtrl.getInput(InputManager.InputAction.MoveHorizontal);
		var vertical = inputCtrl.getInput(InputManager.InputAction.MoveVertical);

		InputFacingCompareResult facingChk;
		// When facing and input do not coincide, the update returns before writing direction or
		// sending any event.
		if(onlyIfTowardsFacing.Value && !Utilities.FacingAndInputCoincide(playerCtrl, horizontal, out facingChk)){
			return;
		}

		// Stick vertical goes into z. y keeps its previous value only when dontOverrideY is set;
		// otherwise it is zeroed.
		var dirY = dontOverrideY.Value ? direction.Value.y : 0f;
		direction.Value = new Vector3(GetDiscreteDirection(horizontal), dirY, GetDiscreteDirection(vertical));
		playerCtrl.targetVelocity = new Vector2(GetDiscreteDirection(horizontal), GetDiscreteDirection(vertical));

		// With waitAnimationEnd set, turning waits until OnExit.
		if(updateFacing.Value && Mathf.Abs(horizontal) > 0f && !waitAnimationEnd.Value){
			playerCtrl.facingRight = horizontal > 0;
		}
			
		if(horizontal == 0 && vertical == 0){
			Fsm.Event(idleEvent);
		} else if(Mathf.Abs(horizontal) >= Mathf.Abs(vertical)){
			Fsm.Event(horizontalGreaterEvent);
		} else {
			Fsm.Event(verticalGreaterEvent);
		}
	}

	/// <summary>
	/// Any positive value maps to 1 and any negative value to -1, so 0.2 and 1.0 both give 1. Only
	/// exact zero stays 0.
	/// </summary>
	private float GetDiscreteDirection(float value)
	{
		if (value > 0)
			return 1;
		if (value < 0)
			return -1;
		return 0f;
	}
}
