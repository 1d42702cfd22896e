/*
 * Sets one virtual input to a fixed value and finishes at once, but the input stays at that value
 * until the state exits and resets it to 0.
 */
using HutongGames.PlayMaker;



[ActionCategory("ZalveLor/AI")]
public class AIConstantVirtualInput : PlayerStateAction
{
	public InputManager.InputAction input;
	public float value;
	private VirtualInputController inputCtrl;

	public override void OnEnter()
	{
		inputCtrl = playerCtrl.GetComponent<VirtualInputController>();
		inputCtrl.setInput(input, value);
		Finish();
	}

	public override void OnExit()
	{
		inputCtrl.setInput(input, 0f);
	}
}
