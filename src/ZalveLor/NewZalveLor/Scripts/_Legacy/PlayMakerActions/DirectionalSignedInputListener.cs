/*
 * Each update, stores the raw movement stick in the direction variable and the player's target
 * velocity. On the dominant axis it sends a separate positive or negative event, or idle when both
 * axes read exactly zero. With waitAnimationEnd set, facing is left alone during updates and taken
 * from the stick on exit, where zero input keeps it.
 */
using UnityEngine;
using HutongGames.PlayMaker;

namespace ZalveLor.NewZalveLor.Scripts._Legacy.PlayMakerActions {

public class DirectionalSignedInputListener : PlayerStateAction {
	public FsmEvent horizontalPositiveEvent;
	public FsmEvent horizontalNegativeEvent;
	public FsmEvent verticalPositiveEvent;
	public FsmEvent verticalNegativeEvent;
	public FsmEvent idleEvent;

	public FsmVector3 direction;
	
	public FsmBool updateFacing;

	public FsmBool waitAnimationEnd;
	
	protected BaseInputController inputCtrl;

	private bool _usingDpad;

	public override void Reset()
	{
		horizontalPositiveEvent = null;
		verticalPositiveEvent = null;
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
		if(waitAnimationEnd.Value){
			var horiz = inputCtrl.getInput(InputManager.InputAction.MoveHorizontal);
			if(horiz != 0) playerCtrl.facingRight = horiz > 0;
		}
	}
	
	public override void OnUpdate(){
		var horizontal = inputCtrl.getInput(InputManager.InputAction.MoveHorizontal);
		var vertical = inputCtrl.getInput(InputManager.InputAction.MoveVertical);
		
		direction.Value = new Vector3(horizontal, 0, vertical);
		// Vertical goes to z of direction but to y of the target velocity.
		playerCtrl.targetVelocity = new Vector2(horizontal, vertical);

		if(updateFacing.Value && Mathf.Abs(horizontal) > 0f && !waitAnimationEnd.Value){
			playerCtrl.facingRight = horizontal > 0;
		}
		
		if(horizontal == 0 && vertical == 0){
			Fsm.Event(idleEvent);
		} else if(Mathf.Abs(horizontal) >= Mathf.Abs(vertical)){
			// Ties favour horizontal: horizontal -0.6 with vertical 0.6 sends
			// horizontalNegativeEvent.
			Fsm.Event(horizontal > 0 ? horizontalPositiveEvent : horizontalNegativeEvent);
		} else {
			Fsm.Event(vertical > 0 ? verticalPositiveEvent : verticalNegativeEvent);
		}
	}
}
}
