/*
 * Gathers target players, moves them to a facing-adjusted offset from the acting player (or moves
 * the acting player instead when it is against a wall), stops them all, and binds each eligible
 * target to the acting player with a FixedJoint. otherPlayersConditions decides which targets are
 * moved and jointed, and Slime characters get no joint. The joints stay until the state exits or,
 * when time-limited, until toTime seconds pass; both paths destroy them and finish the action.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ZalveLor.Conditions;
using HutongGames.PlayMaker;
using UnityEngine;

[ActionCategory("ZalveLor")]
public class PullPlayer : PlayerStateAction {
	public FsmGameObject player;

	[ArrayEditor(VariableType.GameObject)]
	public FsmArray otherPlayers;

	public SensePlayerCondition[] otherPlayersConditions;
	public FsmVector3 offset;
	public FsmBool detectWalls;
	public FsmBool onlyXY;
	public FsmBool isTimeLimited;
	public FsmFloat toTime;
	public FsmBool dontUseJoints;

	FixedJoint joint;
	WallCheckController _wallCheckCtrl;
	bool _hasWall;
	List<PlayerController> _otherPlayers;
	List<FixedJoint> _joints;
	float _startTime;
	private Coroutine _lateDisabler;
	private Dictionary<PlayerController, Transform> _oldParents;

	public override void Reset() {
		player = null;
		offset = null;
	}

	public override void OnEnter() {
		_oldParents = new Dictionary<PlayerController, Transform>();

		_startTime = Utilities.GetCurrentGameTime();

		_wallCheckCtrl = playerCtrl.GetComponentInChildren<WallCheckController>();

		// The offset is set up for a right-facing player; facing left mirrors x, so (1, 0.5, 0)
		// becomes (-1, 0.5, 0).
		var offset = this.offset.Value;
		if (!playerCtrl.facingRight) {
			offset.x = -offset.x;
		}

		// With nothing to pull, the action ends before _joints exists, which RemoveJoints handles
		// by checking for null.
		if (player.Value == null && otherPlayers.Values == null) {
			Debug.Log(LogTag + "No player can be pulled!");
			Finish();
			return;
		}

		PlayerController playerController = null;
		if (player.Value != null) {
			playerController = player.Value.GetComponent<PlayerController>();
		}

		_joints = new List<FixedJoint>();

		_otherPlayers = new List<PlayerController>();
		if (otherPlayers.Values != null) {
			_otherPlayers = otherPlayers.Values.Cast<GameObject>().Select(go => {
				return go.GetComponent<PlayerController>();
			}).ToList();

		}
		// The single player target joins the list unless it is a Slime; entries from otherPlayers
		// are kept whatever their character.
		if (playerController != null && playerController.character != PlayerController.Character.Slime) {
			_otherPlayers.Add(playerController);
		}

		var centerP = Utilities.GetCenterPoint(_otherPlayers.Select(p => p.gameObject).ToArray());
		bool isInContactWithWall = false;
		bool doesPlayerIsInContactWithWall = playerCtrl.WallCheck.CollidingFront;
		foreach (var pc in _otherPlayers) {
			WallCheckController wc = pc.GetComponentInChildren<WallCheckController>();
			if (wc.CollidingBack || wc.CollidingFront) {
				isInContactWithWall = true;
				break;
			}
		}
		// When the acting player's front wall check collides, the acting player moves to the
		// targets' center minus the offset instead of the targets being pushed toward the wall.
		if (doesPlayerIsInContactWithWall) {
			playerCtrl.transform.position = centerP - offset;
		} else {
			_otherPlayers.ForEach(p => {
				if (ConditionsAreVerified(p)) {
					// onlyXY keeps each target's own z and places only x and y relative to the
					// acting player.
					if (onlyXY.Value) {
						var newP = offset;
						newP.z = p.transform.position.z;
						newP.x = playerCtrl.transform.position.x + offset.x;
						newP.y = playerCtrl.transform.position.y + offset.y;

						p.transform.position = newP;

					} else {
						p.transform.position = playerCtrl.transform.position + offset;
					}
				}
			});
		}
		_otherPlayers.ForEach(p => p.rigidbody.velocity = new Vector3(0, 0, 0));
		playerCtrl.rigidbody.velocity = new Vector3(0, 0, 0);
		if (!dontUseJoints.Value) {
			playerCtrl.rigidbody.velocity = new Vector3(0, 0, 0);
			_otherPlayers.ForEach(p => {
				if (ConditionsAreVerified(p)) {
					if (p.character != PlayerController.Character.Slime) {
						FixedJoint myJoint = playerCtrl.gameObject.AddComponent<FixedJoint>();
						myJoint.connectedBody = p.rigidbody;
						// Scales by the mass ratio: a 2 kg target on a 1 kg acting player gives
						// massScale 2.
						myJoint.massScale = myJoint.connectedBody.mass / playerCtrl.rigidbody.mass;
						myJoint.connectedMassScale = 1f;
						myJoint.enableCollision = false;
						p.rigidbody.velocity = new Vector3(0, 0, 0);
						_joints.Add(myJoint);
					}
				}
			});
		}

		playerCtrl.rigidbody.velocity = new Vector3(0, 0, 0);


		// The delayed removal starts only when both flags are set; otherwise the joints stay until
		// OnExit.
		if (!isTimeLimited.IsNone && isTimeLimited.Value) {
			if (!toTime.IsNone) {
				_lateDisabler = StartCoroutine(RemoveJointsDelayed());
			}
		}

	}

	public override void OnExit() {
		RemoveJoints();

		if (_lateDisabler == null) {
			return;
		}

		StopCoroutine(_lateDisabler);
		_lateDisabler = null;
	}

	IEnumerator RemoveJointsDelayed() {
		yield return new WaitForSeconds(toTime.Value);
		RemoveJoints();
	}

	/// <summary>
	/// Shared by OnExit and the delayed coroutine; it always calls Finish, so the timed path ends
	/// the action too.
	/// </summary>
	void RemoveJoints() {
		if (_joints != null) {
			_joints.ForEach(UnityEngine.Object.Destroy);
		}
		_joints = new List<FixedJoint>();

		Finish();
	}

	void ResetParents() {
		foreach (var kv in _oldParents) {
			kv.Key.transform.SetParent(kv.Value.transform.parent);
		}
	}

	private bool ConditionsAreVerified(PlayerController target) {
		// Every condition must pass; an empty condition array lets every target through.
		return otherPlayersConditions.All(c => c.Check(playerCtrl, target));
	}
}
