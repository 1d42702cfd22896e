/*
 * Rumbles gamepads once, after a delay. OnEnter resets the timer and checks right away. OnUpdate
 * checks before adding the frame time. The first check at or past delay vibrates the targets and
 * finishes the action.
 */
using UnityEngine;
using HutongGames.PlayMaker;

[ActionCategory("ZalveLor/Camera")]
public class PadVibration : PlayerStateAction
{
	[CheckForComponent(typeof(PlayerController))]
	public FsmOwnerDefault player;
	[CheckForComponent(typeof(PlayerController))]
	public FsmGameObject enemyPlayer;
	public FsmBool allPlayers;
	public FsmFloat lowIntensity;
	public FsmFloat highIntensity;
	public FsmFloat duration;
	public FsmFloat delay;

	public override void Reset()
	{
		lowIntensity = 0.5f;
		highIntensity = 0.5f;
		duration = 0.15f;
		player = null;
	}

	private float _time;
	private bool _done;

	public override void OnEnter()
	{
		_time = 0;
		_done = false;
		CheckVibrate();
	}

	public override void OnUpdate()
	{
		CheckVibrate();
		// Because the increment comes after the check, a delay of 0.1 with 0.05-second frames
		// fires on the third update, when _time reads 0.1.
		_time += Time.deltaTime;
	}

	/// <summary>
	/// Once delay has passed, rumbles every player's pad, or the pads of player and enemyPlayer,
	/// through their InputControllers, then finishes.
	/// </summary>
	void CheckVibrate()
	{
		if (_done || _time < delay.Value)
			return;
		// _done is set before the work is done, so vibration happens at most once per state entry.
		_done = true;

		var targets = new System.Collections.Generic.List<InputController>();
		if (allPlayers.Value)
		{
			targets.AddRange(Object.FindObjectsOfType<InputController>());
		}
		else
		{
			GameObject go = Fsm.GetOwnerDefaultTarget(player);
			if (go != null) targets.Add(go.GetComponent<PlayerController>().SpecificInputCtrl);
			if (enemyPlayer.Value != null) targets.Add(enemyPlayer.Value.GetComponent<PlayerController>().SpecificInputCtrl);
		}

		foreach (var inputCtrl in targets)
		{
			// Null controllers are skipped, for example a player whose SpecificInputCtrl is unset.
			if (inputCtrl != null)
				inputCtrl.vibrate(lowIntensity.Value, highIntensity.Value, duration.Value);
		}

		Finish();
	}
}
