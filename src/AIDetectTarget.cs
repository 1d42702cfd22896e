/*
 * Each frame, chooses the nearest Back or Front target lock on the players the sensor currently
 * detects and stores it in the shared Current Target FSM variable. A lock qualifies when it is
 * available and either free or owned by a player no nearer to it than this one. Comparing the
 * stored lock with the new pick decides whether to acquire, swap or drop, firing the acquired,
 * changed or lost event; the old lock is released only if this player owns it. OnEnter caches the
 * sensor that OnUpdate reads.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using System.Collections;
using System.Collections.Generic;
using ZalveLor.Sensors;
using System.Linq;

[ActionCategory("ZalveLor/AI")]
public class AIDetectTarget : AIPlayerStateAction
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
	}

	public override void OnUpdate()
	{
		checkBestTarget();
	}

	// ===========================================
	private void checkBestTarget() {
		Vector3 playerPosition = playerCtrl.transform.position;
		IEnumerable<ZalveLor.TargetLock> targetLocks = playerSensor
			.detectedPlayers.
			SelectMany(player => player.GetComponentsInChildren<ZalveLor.TargetLock>());

		// Ordered by straight-line distance from this player, so FirstOrDefault yields the nearest
		// candidate or null.
		var availableTargets = targetLocks
			.Where(l => l.position == ZalveLor.TargetLock.Position.Back || l.position == ZalveLor.TargetLock.Position.Front)
			.Where(l => l.available) // lock is not being acquired
			.Where(l => l.isFree() || (l.available && closerThanOwner(l)))
			.OrderBy(l => Vector3.Distance(l.transform.position, playerPosition));

		var bestTarget = availableTargets.FirstOrDefault();

		bool hasTarget = currTarget != null;
		bool hasNewTarget = bestTarget != null;


		if (!hasTarget && hasNewTarget) {
			bestTarget.acquire(playerCtrl);
			Fsm.Event(acquiredEvent);
		}
		else if (hasTarget && hasNewTarget && currTarget != bestTarget) {
			// When another player owns the old lock, skipping release leaves that player's hold
			// intact.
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


		// Written even when null, so after a loss the next candidate fires acquired rather than
		// changed. An unchanged pick sends no event.
		currTarget = bestTarget;
	}

	
	// ===========================================
	private bool closerThanOwner(ZalveLor.TargetLock targetLock) {
		float distTargetSelf = Vector3.Distance(playerCtrl.transform.position, targetLock.transform.position);
		float distTargetOwner = Vector3.Distance(targetLock.ownerPlayer.transform.position, targetLock.transform.position);

		return distTargetSelf <= distTargetOwner;
	}
}
