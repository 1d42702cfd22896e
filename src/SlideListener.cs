/*
 * PlayMaker action that, on entry and every update, reads jump, tech and vertical-move input plus
 * the animation's normalized time, and sends either slideEvent or noSlideEvent to the state
 * machine. fromTime and toTime default to the whole 0 to 1 animation range.
 */
using UnityEngine;
using HutongGames.PlayMaker;

[ActionCategory("ZalveLor")]
public class SlideListener : PlayerStateAction {
	public FsmEvent slideEvent;
	public FsmEvent noSlideEvent;
	public FsmFloat fromTime;
	public FsmFloat toTime;

	protected BaseInputController inputCtrl;
	public override void Reset()
	{
		this.fromTime = (FsmFloat)0f;
		this.toTime = (FsmFloat)1f;
	}

	public override void OnEnter()
	{
		this.inputCtrl = this.playerCtrl.GetComponent<BaseInputController>();
		this.checkInput();
	}

	public override void OnUpdate()
	{
		this.checkInput();
	}

	private void checkInput()
	{
		bool isJumpPressed = this.inputCtrl.getInput(InputManager.InputAction.Jump) > 0f;
		bool isTechPressed = this.inputCtrl.getInput(InputManager.InputAction.Tech) > 0f;
		float axis = this.inputCtrl.getInput(InputManager.InputAction.MoveVertical);
		float wallFrame = this.animationCtrl.normalizedTime;

		bool tooSoon = wallFrame < this.fromTime.Value;
		bool tooLate = wallFrame > this.toTime.Value;

		// A slide needs jump and tech both held, a vertical axis below 0.3 and the animation at or
		// past fromTime.
		if (isJumpPressed && isTechPressed && axis < 0.3f && !tooSoon)
		{
			base.Fsm.Event (this.slideEvent);
		}
		else if (!isJumpPressed || !isTechPressed || axis > -0.3f || tooSoon)
		{
			// Whenever the slide test fails, at least one of these terms holds, so noSlideEvent is
			// sent on every frame that slideEvent is not.
			base.Fsm.Event (this.noSlideEvent);
		}
	}
}
