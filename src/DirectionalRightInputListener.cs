/*
 * Each update, reads the roll axes and stores their raw values in the direction variable, with
 * vertical in z. It optionally turns the player toward horizontal, then sends the idle,
 * horizontal-greater or vertical-greater event.
 */
using UnityEngine;
using HutongGames.PlayMaker;

[ActionCategory("ZalveLor")]
public class DirectionalRightInputListener : PlayerStateAction {
	public FsmEvent horizontalGreaterEvent;
	public FsmEvent verticalGreaterEvent;
	public FsmEvent idleEvent;

	public FsmBool updateFacing;
	public FsmVector3 direction;

	protected BaseInputController inputCtrl;

	public override void Reset()
	{
		horizontalGreaterEvent = null;
		verticalGreaterEvent = null;
		idleEvent = null;
		direction = null;

		updateFacing = true;
	}

	public override void OnEnter()
	{
		inputCtrl = playerCtrl.GetComponent<BaseInputController>();
	}

	public override void OnUpdate(){
		var horizontal = inputCtrl.getInput(InputManager.InputAction.RollHorizontal);
		var vertical = inputCtrl.getInput(InputManager.InputAction.RollVertical);

		direction.Value = new Vector3(horizontal, 0, vertical);

		if(updateFacing.Value && Mathf.Abs(horizontal) > 0f){
			playerCtrl.facingRight = horizontal > 0;
		}

		// Both axes exactly zero count as idle. A tie such as 0.4 and 0.4 counts as horizontal.
		if(horizontal == 0 && vertical == 0){
			Fsm.Event(idleEvent);
		} else if(Mathf.Abs(horizontal) >= Mathf.Abs(vertical)){
			Fsm.Event(horizontalGreaterEvent);
		} else {
			Fsm.Event(verticalGreaterEvent);
		}
	}
}
