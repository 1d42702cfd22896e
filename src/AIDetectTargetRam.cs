/*
 * Ram variant of target detection. Each frame it picks, from every available lock on
 * sensor-detected players regardless of position, the one with the shortest NavMesh distance, and
 * stores it in the Current Target FSM variable. A lock qualifies when it is free or when this
 * player is no farther from it in a straight line than its owner. Acquire, swap and drop follow
 * the same rules and events as the plain detector. A NavMeshPathDrawer on the player is given the
 * path to the chosen lock, or null when there is none.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using System.Collections;
using System.Collections.Generic;
using ZalveLor.Sensors;
using System.Linq;
using UnityEngine.AI;

[ActionCategory("ZalveLor/AI")]
public class AIDetectTargetRam : AIPlayerStateAction
{
	// ===========================================
	[Title("Player Sensor")]
	[ObjectType(typeof(PlayerSensor))]
	public FsmObject playerSensorVar;
	public FsmEvent acquiredEvent;
	public FsmEvent changedEvent;
	public FsmEvent lostEvent;

	[Title("Current Target")]
	[ObjectType(typeof(ZalveLor.TargetLock))]
	public FsmObject currTargetVar;

	private NavMeshPathDrawer pathDrawer;

	private PlayerSensor playerSensor;
	private ZalveLor.TargetLock currTarget {
		get { return currTargetVar.Value as ZalveLor.TargetLock; }
		set { currTargetVar.Value = value; }
	}

	// ===========================================
	public override void Reset() {
		acquiredEvent = null;
		changedEvent = null;
		lostEvent = null;
	}

	public override void OnEnter()
	{
		playerSensor = (PlayerSensor)playerSensorVar.Value;
		// Reuses a drawer already on the player or adds one, so OnUpdate has one to assign paths
		// to.
		pathDrawer = playerCtrl.GetComponent<NavMeshPathDrawer>();
		if (pathDrawer == null) {
			pathDrawer = playerCtrl.gameObject.AddComponent<NavMeshPathDrawer>();
		}
	}

	public override void OnUpdate()
	{
		checkBestTarget();
	}

	// ===========================================
	private void checkBestTarget() {
		IEnumerable<ZalveLor.TargetLock> targetLocks = playerSensor
			.detectedPlayers.
			SelectMany(player => player.GetComponentsInChildren<ZalveLor.TargetLock>());

		// Any lock position is accepted here. Ranking uses path length along the NavMesh, while
		// the ownership test still uses straight-line distance.
		var availableTargets = targetLocks
			.Where(l => l.available) // lock is not being acquired
			.Where(l => l.isFree() || closerThanOwner(l))
			.OrderBy(distanceOnNavMesh);

		var bestTarget = availableTargets.FirstOrDefault();

		bool hasTarget = currTarget != null;
		bool hasNewTarget = bestTarget != null;


		if (!hasTarget && hasNewTarget) {
			bestTarget.acquire(playerCtrl);
			Fsm.Event(acquiredEvent);
		}
		else if (hasTarget && hasNewTarget && currTarget != bestTarget) {
			if (currTarget.ownerPlayer == playerCtrl) {
				currTarget.release();
			}

			bestTarget.acquire(playerCtrl);
			Fsm.Event(changedEvent);
		}
		else if (hasTarget && !hasNewTarget) {
			if (currTarget.ownerPlayer == playerCtrl) {
				currTarget.release();
			}

			Fsm.Event(lostEvent);
		}
		else if (!hasTarget && !hasNewTarget) {
			// nop
		}


		// Stored even when null; the drawn path then follows the stored lock each frame.
		currTarget = bestTarget;
		if (currTarget != null) {
			pathDrawer.path = playerCtrl.transform.PathTo(currTarget.transform);
		}
		else { pathDrawer.path = null; }
	}

	// ===========================================
	private float distanceOnNavMesh(ZalveLor.TargetLock targetLock) {
		return playerCtrl.transform.NavDistanceTo(targetLock.transform);
	}
	
	// ===========================================
	private bool closerThanOwner(ZalveLor.TargetLock targetLock) {
		float distTargetSelf = Vector3.Distance(playerCtrl.transform.position, targetLock.transform.position);
		float distTargetOwner = Vector3.Distance(targetLock.ownerPlayer.transform.position, targetLock.transform.position);

		return distTargetSelf <= distTargetOwner;
	}
}
