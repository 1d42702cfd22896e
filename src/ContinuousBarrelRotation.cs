/*
 * Each physics step rotates the owner twice: first by rotationRate degrees around its local up
 * axis, then by adding rotationRate to its Euler z angle. The rate is per fixed step, so the speed
 * follows the fixed timestep.
 */
using HutongGames.PlayMaker;
using UnityEngine;

[ActionCategory("ZalveLor")]
public class ContinuousBarrelRotation : FsmStateAction
{
	public FsmFloat rotationRate = 150f;

    public override void OnFixedUpdate()
    {
		Owner.transform.Rotate(Vector3.up, rotationRate.Value);
		Owner.transform.rotation = Quaternion.Euler(Owner.transform.eulerAngles.x, Owner.transform.eulerAngles.y, Owner.transform.eulerAngles.z + rotationRate.Value);
    }
}
