/*
 * PlayMaker action that spawns a QTE slider prefab under the scene's QTEManager, points its UI at
 * the target player and configures its timing and steps. Each step gets a random input from
 * inputChoices and, when enabled, a random position and width. The slider's completion and failure
 * events are relayed as successEvent or failEvent, after which the action finishes; OnExit
 * unsubscribes both handlers.
 */
using System;
using HutongGames.PlayMaker;
using UnityEngine;

namespace ZalveLor
{
	public class ShowQTESlider : PlayerStateAction
	{
		public FsmGameObject prefab;
		[CheckForComponent(typeof(PlayerController))]
		public FsmOwnerDefault target;
		public FsmVector2 offset;
		public FsmFloat maxTimeToComplete;
		public FsmFloat cursorSpeed;
		public InputManager.InputAction[] inputChoices;
		public FsmBool randomInputPositions;
		public QTESliderStepData[] steps;

		public FsmEvent successEvent;
		public FsmEvent failEvent;

		private QTEManager _manager;
		private PlayerController _target;
		private QTESliderCtrl _slider;

		public override void OnEnter()
		{
			this._target = base.Fsm.GetOwnerDefaultTarget(this.target).GetComponent<PlayerController>();
			this._manager = UnityEngine.Object.FindObjectOfType<QTEManager>();
			// The instance is parented to the manager while keeping its world position.
			GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(this.prefab.Value, this._manager.transform, true);
			QTESliderUICtrl component = gameObject.GetComponent<QTESliderUICtrl>();
			component.target = this._target;
			component.offset = this.offset.Value;

			this._slider = component.GetComponent<QTESliderCtrl>();
			this._slider.maxTimeToComplete = this.maxTimeToComplete.Value;
			this._slider.cursorSpeed = this.cursorSpeed.Value;

			foreach (QTESliderStepData stepData in steps) {
				// Integer Random.Range excludes the upper bound, so the index lies in 0 to Length
				// - 1.
				stepData.inputRequired = inputChoices[UnityEngine.Random.Range(0, inputChoices.Length)];

				if (randomInputPositions.Value) {
					// Ensure that a min gap is kept
					float randomGap = UnityEngine.Random.Range(0.15f, 0.5f);
					// Width is 0.15 to 0.5 and position at most 1 minus width, so the step ends
					// within 1, e.g. width 0.3 allows a position up to 0.7.
					float randomPos = UnityEngine.Random.Range(0f, 1f - randomGap);

					stepData.width = randomGap;
					stepData.position = randomPos;
				}
			}

			// The step objects were changed in place, so the action's own steps array keeps the
			// randomized values into the next entry.
			this._slider.steps = steps;
			this._slider.AllStepsCompleted += this.OnAllStepsCompleted;
			this._slider.Failed += this.OnFailed;
		}

		public override void OnExit()
		{
			this._slider.AllStepsCompleted -= this.OnAllStepsCompleted;
			this._slider.Failed -= this.OnFailed;
		}

		private void OnFailed(object sender, EventArgs e) {
			this.SendEvent(this.failEvent);
		}

		private void OnAllStepsCompleted(object sender, EventArgs e) {
			this.SendEvent(this.successEvent);
		}

		private void SendEvent(FsmEvent targetEvent) {
			base.Fsm.Event(targetEvent);
			base.Finish();
		}
	}
}
