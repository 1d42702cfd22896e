/*
 * PlayMaker action in which the acting player drags a main player, and optionally a list of
 * additional players, toward a point at the actor's position plus an offset. OnEnter resets the
 * pulled-player list and records the start time, then PullPlayer runs on entry and on every
 * update. Each candidate must pass the slime, not-pullable, grounded and forward filters before
 * SmoothDamp moves it, and additional players must also satisfy otherPlayersConditions. Players
 * pulled while setPlayersKinematic is true lose gravity and are collected in _pulledPlayers so
 * OnExit can restore it. Arrival of the main player can latch pulling off or finish the action.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using ProBuilder2.Common;
using HutongGames.PlayMaker;

using ZalveLor.Conditions;

[ActionCategory("ZalveLor")]
public class SmoothPullPlayer : PlayerStateAction {
	public FsmGameObject player;
	[ArrayEditor(VariableType.GameObject)]
	public FsmArray additionalPlayers;
	/// <summary>
	/// Every condition must pass for an additional player to be pulled; the main player is not
	/// checked against them.
	/// </summary>
	public SensePlayerCondition[] otherPlayersConditions;
	public FsmVector3 offset;

	public FsmBool forceExit;

	public FsmBool stopPullingAfter;
	public FsmFloat pullTime;

	public FsmBool useLerp;
	public FsmBool onlyX;
	public FsmBool ignoreY;
	public FsmBool xSignBasedOnPosition;
	public FsmBool detectWalls;

	// If true, uses the fromTime and toTime to pull within an interval
	public bool timeLimited;
	public FsmFloat fromTime;
	public FsmFloat toTime;

	public FsmBool onlyForward;

	public FsmBool overrideNotPullable;

	public FsmBool onlyIfGrounded;

	public FsmBool setPlayersKinematic;

	private Vector3 _startPosition;
	private float _startTime;

	private WallCheckController _wallCheck;

	private PlayerController _mainPlayerCtrl;
	/// <summary>
	/// A player is added on every frame it is pulled, so the list can hold duplicates; OnExit
	/// re-enables gravity for each entry.
	/// </summary>
	private List<PlayerController> _pulledPlayers;

	/// <summary>
	/// Once false, PullPlayer does nothing until the next OnEnter resets it.
	/// </summary>
	private bool _canPull = true;

	public override void Reset()
	{
		this.player = null;
		this.offset = null;
		this.pullTime = 0.05f;
	}

	public override void OnEnter()
	{
		// Rebuilt on each entry so OnExit only restores players pulled during this run.
		this._pulledPlayers = new List<PlayerController>();
		this._wallCheck = playerCtrl.GetComponentInChildren<WallCheckController>();
		this._canPull = true;
		if (this.player.Value == null)
		{
			// With no main player, the start time and first pull are skipped here.
			return;
		}
		this._mainPlayerCtrl = this.player.Value.GetComponent<PlayerController>();
		this._startPosition = this.player.Value.transform.position;
		this._startTime = Utilities.GetCurrentGameTime();
		this.PullPlayer();
	}

	public override void OnUpdate()
	{
		this.PullPlayer();
	}

	/// <summary>
	/// Gravity is restored only while setPlayersKinematic is still true at exit; destroyed
	/// controllers and those without a rigidbody are skipped.
	/// </summary>
	public override void OnExit() {
		if (this.setPlayersKinematic != null && this.setPlayersKinematic.Value) {
			foreach (PlayerController pulled in this._pulledPlayers) {
				if (pulled == null) {
					continue;
				}

				if (pulled.rigidbody == null) {
					continue;
				}

				pulled.rigidbody.useGravity = true;
			}
		}
	}

	/// <summary>
	/// True when the player's wall check reports contact on its front or back; the offset argument
	/// is not consulted.
	/// </summary>
	private bool Walling(PlayerController p, Vector3 processedOffset) {
		return p.WallCheck.CollidingBack || p.WallCheck.CollidingFront;
	}

	private void PullPlayer()
	{
		if (!this._canPull)
		{
			return;
		}

		// The window is measured from entry, e.g. fromTime 0.2 and toTime 0.5 pull only between
		// 0.2 s and 0.5 s; outside it nothing moves and no arrival test runs.
		if (timeLimited) {
			float elapsedTimeSince = Utilities.GetElapsedTimeSince(this._startTime);
			bool tooSoon = elapsedTimeSince < this.fromTime.Value;
			bool tooLate = elapsedTimeSince > this.toTime.Value;

			if (tooSoon || tooLate) {
				return;
			}
		}

		Vector3 value = this.offset.Value;
		// Mirrors the offset when the actor faces left, e.g. offset (1,0,0) puts the goal at the
		// actor's x minus 1.
		if (!this.playerCtrl.facingRight)
		{
			value.x = -value.x;
		}
		Vector3 position = (this.player.Value == null) ? Vector3.zero : this.player.Value.transform.position;
		// This goal is shared by the main player, the additional players' forward test and the
		// arrival checks, unless xSignBasedOnPosition replaces it.
		Vector3 vector = this.playerCtrl.transform.position + value;
		float elapsedTimeSince2 = Utilities.GetElapsedTimeSince(this._startTime);
		float t = elapsedTimeSince2 / this.pullTime.Value;
		Vector3 zero = Vector3.zero;
		// The main player is handled only when set, carrying a PlayerController, and not a slime.
		if (this.player.Value != null && this._mainPlayerCtrl != null && this._mainPlayerCtrl.character != PlayerController.Character.Slime)
		{
			// These returns leave PullPlayer entirely, so the additional players and the arrival
			// checks are also skipped for this frame.
			if (!this.overrideNotPullable.Value && this._mainPlayerCtrl.cannotBePulledInCombos)
			{
				return;
			}

			if (this.onlyIfGrounded.Value && !this._mainPlayerCtrl.grounded) {
				return;
			}

			this._pulledPlayers.Add(this._mainPlayerCtrl);

			if (this.setPlayersKinematic != null && this.setPlayersKinematic.Value) {
				this._mainPlayerCtrl.rigidbody.useGravity = false;
			}

			// The player is skipped when it lies past the goal in the actor's facing direction,
			// e.g. facing right with goal x 3 and player x 4; this return also skips everyone else
			// this frame.
			if (this.onlyForward != null && !this.onlyForward.IsNone && this.onlyForward.Value) {
				bool isThePlayerBehindAtTime = false;
				if (this.playerCtrl.facingRight) {
					isThePlayerBehindAtTime = this.player.Value.transform.position.x > vector.x;
				} else {
					isThePlayerBehindAtTime = this.player.Value.transform.position.x < vector.x;
				}

				if (isThePlayerBehindAtTime) {
					return;
				}
			}

			// Rebuilds the offset from its raw value and mirrors x when the pulled player is left
			// of the actor, e.g. offset (2,0,0), actor at x 0, player at x -5 gives goal x -2.
			if (this.xSignBasedOnPosition != null && this.xSignBasedOnPosition.Value) {
				value = new Vector3(offset.Value.x, offset.Value.y, offset.Value.z);
				if (_mainPlayerCtrl.transform.position.x < playerCtrl.transform.position.x) {
					value.x = -value.x;
				}
				vector = playerCtrl.transform.position + value;
			}

			// A fresh zero velocity each call means each frame damps from rest.
			Vector3 v = Vector3.SmoothDamp(position, vector, ref zero, this.pullTime.Value);
			// When onlyX is set, z stays put; otherwise z follows the damped result. In both cases
			// x is held while the player touches a wall and y is held when ignoreY is set. If
			// onlyX is null, the full damped position is applied with neither test.
			if (this.onlyX != null) {
				if (this.onlyX.Value) {
					Vector3 position2 = this.player.Value.transform.position;

					if (!this.Walling(this._mainPlayerCtrl, value)) {
						position2.x = v.x;
					}

					if (!this.ignoreY.Value) {
						position2.y = v.y;
					}

					this.player.Value.transform.position = position2;
				} else {
					Vector3 position2 = this.player.Value.transform.position;

					if (!this.Walling(this._mainPlayerCtrl, value)) {
						position2.x = v.x;
					}

					if (!this.ignoreY.Value) {
						position2.y = v.y;
					}

					position2.z = v.z;
					this.player.Value.transform.position = position2;
				}
			} else {
				this.player.Value.transform.position = v;
			}
		}

		// Every non-null entry is expected to carry a PlayerController, since its result is used
		// without a null check.
		if (additionalPlayers != null && additionalPlayers.Values.Length > 0) {
			foreach(GameObject otherPlayer in additionalPlayers.Values.Cast<GameObject>()) {
				if (otherPlayer == null) {
					continue;
				}

				PlayerController playerController = otherPlayer.GetComponent<PlayerController>();
				// A slime, a non-pullable player or an ungrounded player is skipped.
				if (playerController.character == PlayerController.Character.Slime) {
					continue;
				}

				// With an empty conditions array every player passes.
				if (!this.ConditionsAreVerified(playerController)) {
					continue;
				}

				if (!this.overrideNotPullable.Value && playerController.cannotBePulledInCombos)
				{
					continue;
				}

				if (this.onlyIfGrounded.Value && !playerController.grounded) {
					continue;
				}

				this._pulledPlayers.Add(playerController);

				if (this.setPlayersKinematic != null && this.setPlayersKinematic.Value) {
					playerController.rigidbody.useGravity = false;
				}

				if (this.onlyForward != null && !this.onlyForward.IsNone && this.onlyForward.Value) {
					bool isThePlayerBehindAtTime = false;
					if (this.playerCtrl.facingRight) {
						isThePlayerBehindAtTime = otherPlayer.transform.position.x > vector.x;
					} else {
						isThePlayerBehindAtTime = otherPlayer.transform.position.x < vector.x;
					}

					if (isThePlayerBehindAtTime) {
						continue;
					}
				}

				Vector3 zero2 = Vector3.zero;
				Vector3 position3 = otherPlayer.transform.position;

				// vector is replaced here per player, and the replacement stays in effect for
				// later players and for the arrival checks below.
				if (this.xSignBasedOnPosition.Value) {
					value = new Vector3(offset.Value.x, offset.Value.y, offset.Value.z);
					if (playerController.transform.position.x < playerCtrl.transform.position.x) {
						value.x = -value.x;
					}
					vector = playerCtrl.transform.position + value;
				}

				Vector3 v2 = Vector3.SmoothDamp(position3, vector, ref zero2, this.pullTime.Value);

				if (onlyX.Value) {
					Vector3 position4 = otherPlayer.transform.position;
					if (!this.Walling(playerController, value)) {
						position4.x = v2.x;
					}
					if (!this.ignoreY.Value) {
						position4.y = v2.y;
					}
					otherPlayer.transform.position = position4;
				} else {
					Vector3 position4 = otherPlayer.transform.position;
					if (!this.Walling(playerController, value)) {
						position4.x = v2.x;
					}
					if (!this.ignoreY.Value) {
						position4.y = v2.y;
					}
					position4.z = v2.z;
					otherPlayer.transform.position = position4;
				}
			}
		}

		// Arrival is measured for the main player only; a null main player skips these checks.
		if (this.stopPullingAfter != null && this.stopPullingAfter.Value && this.player.Value != null && pb_Math.Approx3(this.player.Value.transform.position, vector, 0.0001f))
		{
			this._canPull = false;
		}
		if (this.forceExit != null && this.forceExit.Value && this.player.Value != null && pb_Math.Approx3(this.player.Value.transform.position, vector, 0.0001f))
		{
			base.Finish();
		}
	}

	/// <summary>
	/// Each condition receives the actor and the candidate; All returns true for an empty array.
	/// </summary>
	private bool ConditionsAreVerified(PlayerController target) {
		return this.otherPlayersConditions.All(c => c.Check(this.playerCtrl, target));
	}
}
