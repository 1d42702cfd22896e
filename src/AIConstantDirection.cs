/*
 * Holds a fighter's virtual movement input at a fixed direction. On entry it saves the current
 * horizontal and vertical inputs, then it rewrites them from direction on entry and on every
 * update, and on exit it restores the saved pair.
 */
using HutongGames.PlayMaker;
using UnityEngine;



[ActionCategory("ZalveLor")]
public class AIConstantDirection : PlayerStateAction
{
	public FsmVector2 direction;

	private VirtualInputController inputCtrl;
	private Vector2 prevDirection;

	public override void OnEnter()
	{
		inputCtrl = playerCtrl.GetComponent<VirtualInputController>();
		prevDirection = new Vector2(inputCtrl.getInput(InputManager.InputAction.MoveHorizontal), inputCtrl.getInput(InputManager.InputAction.MoveVertical));
		SetInput(direction.Value);
	}

	public override void OnExit()
	{
		SetInput(prevDirection);
	}

	public override void OnUpdate()
	{
		SetInput(direction.Value);
	}

	/// <summary>
	/// The Vector2 values passed in widen to a Vector3 with z set to 0, and only x and y are
	/// written.
	/// </summary>
	private void SetInput(Vector3 direction)
	{
		inputCtrl.setInput(InputManager.InputAction.MoveHorizontal, direction.x);
		inputCtrl.setInput(InputManager.InputAction.MoveVertical, direction.y);
	}
}
