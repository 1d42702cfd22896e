/*
 * On each state entry, passes its magnitude, roughness, fade times, position and rotation
 * influences and delay to the shared CameraController instance's Shake, in that order.
 */
using HutongGames.PlayMaker;
using UnityEngine;

[ActionCategory("ZalveLor/Camera")]
public class CameraShake : PlayerStateAction 
{
	public FsmFloat magnitude;
	public FsmFloat roughness;
	public FsmFloat fadeInTime;
	public FsmFloat fadeOutTime;
	public FsmVector3 positionInfluence;
	public FsmVector3 rotationInfluence;
	public FsmFloat delay;
	
	public override void OnEnter()
	{
		EZShake();
	}

	private void EZShake()
	{
		// Values are read at call time, so anything written to these variables earlier in the
		// state is used.
		CameraController.Instance.Shake(magnitude.Value,
			roughness.Value,
			fadeInTime.Value, fadeOutTime.Value,
			positionInfluence.Value, rotationInfluence.Value, delay.Value);
	}
}
