/*
 * Moves the owner from where it stands to a target object's position in one of two ways. The first
 * applies a single velocity change to the parent PlayerController's rigidbody. The second steps
 * the transform along an arc on every frame. OnEnter captures both positions and subscribes to the
 * GroundChecker's Grounded event, whose handler sets a flag that ends the arc motion early; OnExit
 * unsubscribes. In velocity mode, OnEnter finishes the action after the impulse and OnUpdate
 * returns at once.
 */
using System;
using HutongGames.PlayMaker;
using UnityEngine;
using UnityEngine.Events;
using Object = System.Object;

public class ApplyProjectileMotion : FsmStateAction
{
	[HutongGames.PlayMaker.Tooltip("The target where this object will move to")]
	public FsmGameObject targetObject;
	public FsmBool useVelocity;
	public FsmFloat minSpeed = 6f;
	public FsmFloat maxSpeed = 10f;
	public FsmFloat arcHeight = 1f;
	
	private Vector3 _startPos;
	private float _elapsed;
	private Vector3 _targetPos;
	private bool _start;
	private PlayerController _player;
	private GroundChecker _groundChecker;
	private bool _groundReached;

	public override void OnEnter()
	{
		_groundReached = false;
		_elapsed = 0f;
		_targetPos = targetObject.Value.transform.position;
		_startPos = Owner.transform.position;
		
		_player = Owner.GetComponentInParent<PlayerController>();
		// Without a PlayerController there is no Grounded subscription and no impulse; in arc mode
		// OnUpdate still moves the owner, stopping only at the target.
		if (_player == null) return;
		
		_groundChecker = _player.GetComponentInChildren<GroundChecker>();
		_groundChecker.Grounded += OnGrounded;

		if (useVelocity.Value)
		{
			Vector3 delta = _targetPos - _startPos;
			float Vx = delta.x;
			float Vy = delta.y;
			float Vz = delta.z;
			
			float Ux = 0f;
			float Uy = 0f;
			float Uz = 0f;
			
			// Flight time is fixed at half a second. Horizontal parts are distance over time, and
			// the vertical part adds back the gravity drop: for a level target with gravity 9.81,
			// Fy = 0.5 * 9.81 * 0.25 / 0.5 ≈ 2.45.
			float t = .5f;
			float Fx = (Vx - Ux) / t;
			float Fz = (Vz - Uz) / t;
			float Fy = ((Vy - Uy) + .5f * Mathf.Abs(Physics.gravity.magnitude) * Mathf.Pow(t, 2)) / t;

			// Subtracting the current velocity makes the VelocityChange impulses set the velocity
			// to the computed value rather than add to it.
			Fx -= _player.rigidbody.velocity.x;
			Fy -= _player.rigidbody.velocity.y;
			Fz -= _player.rigidbody.velocity.z;
			
			_player.rigidbody.AddForce(Vector3.right * Fx, ForceMode.VelocityChange);
			_player.rigidbody.AddForce(Vector3.up * Fy, ForceMode.VelocityChange);
			_player.rigidbody.AddForce(Vector3.forward * Fz, ForceMode.VelocityChange);
			
			Finish();

		}
	}

	public override void OnExit()
	{
		if (_groundChecker != null)
			_groundChecker.Grounded -= OnGrounded;
	}

	private void OnGrounded()
	{
		_groundReached = true;
	}

	public override void OnUpdate()
	{
		if (useVelocity.Value) return;
	
		_elapsed += Time.deltaTime;
		float time = 1f;
		
		float startX = _startPos.x;
		float endX = _targetPos.x;
		float endZ = _targetPos.z;

		float diff = endX - startX;

		// Speed comes from Curves.Spring over one second of elapsed time, multiplied by deltaTime
		// so it becomes a per-frame distance for MoveTowards; x and z share this step.
		float currentSpeed = Curves.Spring(minSpeed.Value, maxSpeed.Value, _elapsed / time) * Time.deltaTime;
		float x = Mathf.MoveTowards(Owner.transform.position.x, endX, currentSpeed);
		
		float z = Mathf.MoveTowards(Owner.transform.position.z, endZ, currentSpeed);	
		// Height follows progress along x: a straight line between start and target y, plus a
		// parabola that is zero at both ends and equals arcHeight at the midpoint, where (x -
		// startX)(x - endX) = -diff²/4.
		float y = Mathf.Lerp(_startPos.y, _targetPos.y, (x - startX) / diff);
		float ys = arcHeight.Value * ((x - startX) * (x - endX)) / (-.25f * diff * diff);

		Vector3 position = new Vector3(x, y + ys, z);
		// When start and target share the same x, diff is zero, the divisions give NaN, and the
		// owner is placed on the target instead.
		Owner.transform.position = float.IsNaN(position.y) ? _targetPos : position;
		// Unity's Vector3 == compares approximately, so arriving within a tiny distance of the
		// target counts; touching ground also ends the motion.
		if (position == _targetPos || _groundReached)
		{
			Finish();
			return;
		}
	}
}
