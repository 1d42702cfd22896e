/*
 * Turns the owning player's Dash button into dash start and end events, and throttles button
 * starts with a cooldown coroutine. A press picks its direction from the horizontal input, falling
 * back to the facing direction when the input is zero, and a release always raises Ended.
 * InvokeDashStartedEvent is public and is also called by DoubleTapDashCtrl; that path sets
 * DashActive and raises the event but does not start the cooldown.
 */
using System;
using System.Collections;
using ZalveLor.NewZalveLor.Scripts.Utilities;
using UnityEngine;

namespace ZalveLor
{
	public class DashCtrl : PlayerBehaviour
	{
		public enum DashType
		{
			DoubleTap,
			Button
		}

		public enum DashDirection
		{
			Right,
			Left
		}

		public enum DashState
		{
			Started,
			Ended,
			/// <summary>
			/// Input aliases Started, so both names carry the same value.
			/// </summary>
			Input = Started
		}

		public class DashPerformedEventArgs : EventArgs
		{
			public DashState state;
			public DashDirection direction;
			public DashType type;
		}

		/// <summary>
		/// Raised with state Started on a press and Ended on a release; DashActive mirrors the last
		/// one sent.
		/// </summary>
		public event EventHandler<DashPerformedEventArgs> DashPerformed;
		[Header("General Settings")]
		public float dashCooldown;

		Coroutine _cooldownWaiter;

		int[] _tapsResults;
		int _currentTapIndex;
		Coroutine _doubleTapInvalidator;
		bool _lastPositiveChecked;
		bool _inputDownOk = false;
		bool _inputUpOk = false;
		float _doubleTapDashStartTime;
		float _leftStickZeroTime;
		bool _dashZeroInvalidated;
		bool _dashingByButton;
		Coroutine _dashZeroInvalidator;
		public bool DashActive { get; set; }
		bool _canDash = true;

		void Awake () {
			_tapsResults = new int[] { 0, 0, 0 };
		}

		void OnEnable () {
			// OnDisable stops the coroutine but keeps its reference, so re-enabling mid-cooldown
			// restarts a full wait and _canDash stays false until it ends.
			if (_cooldownWaiter != null)
			{
				_cooldownWaiter = StartCoroutine(WaitDashCooldown());
			}
		}

		void OnDisable () {
			if (_cooldownWaiter != null)
			{
				StopCoroutine(_cooldownWaiter);
			}
		}

		void Update () {
			GetButtonDash();
		}

		void GetButtonDash()
		{
			// Before getting input, check if the input manager (script and component) in the player is enabled.
			if (!PlayerCtrl.inputCtrl.enabled) return;
			if (!PlayerCtrl.SpecificInputCtrl.CanGetInput) return;
			// Player ID 0 reads the Player1 source; any other ID reads Player2.
			bool retrieveDashDown = InputManager.GetInputDown((PlayerCtrl.playerID == 0) ? InputManager.InputSource.Player1 : InputManager.InputSource.Player2, InputManager.InputAction.Dash);
			// While the cooldown runs, _canDash is false, so presses are ignored.
			if (retrieveDashDown && _canDash)
			{
				_dashingByButton = true;
				var horizontalInput = PlayerCtrl.inputCtrl.getInput(InputManager.InputAction.MoveHorizontal);
				DashDirection dir;
				if (horizontalInput == 0)
				{
					dir = (PlayerCtrl.facingRight) ? DashDirection.Right : DashDirection.Left; //if there is no input, check if the player is facing right
				}
				else
				{
					dir = (horizontalInput > 0) ? DashDirection.Right : DashDirection.Left; //if there is input, the direction is dependent on the sign
				}

				InvokeDashStartedEvent(dir, DashType.Button);
				// Only one cooldown runs at a time; the coroutine clears this reference when it
				// finishes.
				if (_cooldownWaiter == null)
				{
					_cooldownWaiter = StartCoroutine(WaitDashCooldown());
				}
			}

			bool retrieveDashUp = InputManager.GetInputUp((PlayerCtrl.playerID == 0) ? InputManager.InputSource.Player1 : InputManager.InputSource.Player2, InputManager.InputAction.Dash);
			// A release raises Ended even when the matching press was ignored during the cooldown.
			if (retrieveDashUp)
			{
				_dashingByButton = false;
				InvokeDashEndedEvent();
			}
		}
		
		IEnumerator WaitDashCooldown () {
			_canDash = false;
			// Waits dashCooldown seconds of scaled game time.
			yield return new WaitForSeconds(this.dashCooldown);
			_canDash = true;
			_cooldownWaiter = null;
		}

		public void InvokeDashStartedEvent(DashDirection direction, DashType type)
		{
			this.DashActive = true;
			if (DashPerformed != null) DashPerformed(this, new DashPerformedEventArgs { state = DashState.Started, direction = direction, type = type });
		}

		public void InvokeDashEndedEvent()
		{
			this.DashActive = false;
			// Only state is set, so direction and type keep their enum defaults, Right and
			// DoubleTap.
			if (DashPerformed != null) DashPerformed(this, new DashPerformedEventArgs { state = DashState.Ended});
		}
	}
}
