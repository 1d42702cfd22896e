/*
 * Reads the move axes on entry and on every update, writes them to direction as (h, 0, v), and
 * sorts the stick by its signed angle from +x into idle, vertical or horizontal, sending the
 * matching event on each check. Facing follows horizontal input either at once or, with
 * waitAnimationEnd, only on exit.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace ZalveLor {
	public class RadialInputListener : PlayerStateAction {
		public float radialDeadzone;
		
		[HasFloatSlider(0f, 360f)]
		public float verticalAngle;

		public FsmEvent horizontalEvent;
		public FsmEvent verticalEvent;
		public FsmEvent idleEvent;
		public FsmVector3 direction;
		public FsmVector3 storeLastDirection;
		public FsmBool updateFacing;
		public FsmBool waitAnimationEnd;
		
		public bool debug;
		public Rect guiBoxPosition;
		
		protected BaseInputController inputCtrl;
		private float _angle;

		public override void Reset () {
			verticalAngle = 20f;
			updateFacing = true;
		}

		public override void OnEnter () {
			inputCtrl = playerCtrl.GetComponent<BaseInputController>();
			
			CheckInput();
		}

		public override void OnExit() {
			if (waitAnimationEnd.Value) { 
				var hDir = inputCtrl.getInput(InputManager.InputAction.MoveHorizontal);
				// Zero horizontal input counts as facing left here.
				playerCtrl.facingRight = hDir > 0;
			}
		}

		public override void OnUpdate() {
			CheckInput();
		}

		public void CheckInput() {
			var hInput = inputCtrl.getInput(InputManager.InputAction.MoveHorizontal);
			var vInput = inputCtrl.getInput(InputManager.InputAction.MoveVertical);
			
			Vector2 input = new Vector2(hInput, vInput);
			Vector2 hRight = new Vector2(1, 0);

			float inputMag = Mathf.Abs(input.magnitude);
			if (updateFacing.Value && Mathf.Abs(hInput) > 0.0f && !waitAnimationEnd.Value) {
				playerCtrl.facingRight = hInput > 0;
			}

			direction.Value = new Vector3(hInput, 0, vInput);
			_angle = Vector2.SignedAngle(hRight, input);
			
			// Vertical means within verticalAngle/2 of ±90°; with the default 20 the bands are 80°
			// to 100° and -100° to -80°, so input (0.1, 1) at about 84° is vertical and (1, 1) at
			// 45° is horizontal.
			bool isVertical1 = _angle < 90f + verticalAngle/2f && _angle > 90f - verticalAngle/2f;
			bool isVertical2 = _angle > -90f - verticalAngle/2f && _angle < -90f + verticalAngle/2f;
			
			// && binds before ||, so this is idle when below the deadzone or when both axes are
			// exactly zero; _angle is reset so the debug label shows 0.
			if (inputMag < radialDeadzone || hInput == 0.0f && vInput == 0.0f) {
				_angle = 0;
				storeLastDirection.Value = direction.Value;
				Fsm.Event(idleEvent);
			} else if (isVertical2 || isVertical1) {
				storeLastDirection.Value = direction.Value;
				Fsm.Event(verticalEvent);
			} else {
				storeLastDirection.Value = direction.Value;
				Fsm.Event(horizontalEvent);
			}
		}
		
		// Debug de la zone
		public override void OnGUI() {
			if (debug) {
				GUI.color = Color.white;
				GUI.Box(guiBoxPosition, "Radial Input Listener");
				GUI.Label(new Rect(guiBoxPosition.x, guiBoxPosition.y + 80, guiBoxPosition.width, guiBoxPosition.height), "Angle: " + _angle);
			}
		}
	}
}
