/*
 * Slows global time after a delay and restores it later. OnUpdate counts delayTime in scaled
 * seconds, then on the next frame saves Time.timeScale and sets it to slowRate. It then counts
 * until the slowed span ends, when disable restores the saved scale, clears the timers and
 * finishes. OnExit also calls disable, so leaving the state early restores time.
 */
using HutongGames.PlayMaker;
using UnityEngine;

[ActionCategory("ZalveLor/Camera")]
public class BulletTime : PlayerStateAction
{
	public FsmFloat delayTime;
	public FsmFloat bulletTimeDurationSeconds;
	public FsmFloat slowRate;

	private float delayTimer;
	private float bulletTimer;
	private bool isBulletTime;
	private bool isDelayed;

	private float previousTimeScale;
	
	private float bulletTimeDurationNormalized;
	
	public override void Reset()
	{
		isBulletTime = false;
		isDelayed = false;
		bulletTimer = 0f;
		delayTimer = 0f;
		bulletTimeDurationSeconds = 1f;
		slowRate = 0.3f;
	}

	public override void OnEnter()
	{
		// Scaled deltaTime shrinks by slowRate, so the limit is scaled too: 1 second at 0.3 gives
		// 0.3 scaled seconds, about 1 real second.
		bulletTimeDurationNormalized = bulletTimeDurationSeconds.Value * slowRate.Value;
	}

	public override void OnUpdate()
	{
		if (!isDelayed)
		{
			delayTimer += Time.deltaTime;
			if (delayTimer >= delayTime.Value)
				isDelayed = true;
		}
		else {
			if (!isBulletTime) {
				enable ();
			} else {
				bulletTimer += Time.deltaTime;
				if (bulletTimer >= bulletTimeDurationNormalized) {
					disable ();
				}
			}
		}
	}

	public override void OnExit()
	{
		disable();
	}

	private void enable()
	{
		previousTimeScale = Time.timeScale;
		Time.timeScale = slowRate.Value;
		isBulletTime = true;
		isDelayed = true;
	}

	private void disable()
	{
		delayTimer = 0f;
		bulletTimer = 0f;
		// The saved scale is restored only after enable has recorded it.
		if (isBulletTime)
			Time.timeScale = previousTimeScale; 
		isBulletTime = false;
		isDelayed = false;
		Finish();
	}
}
