/*
 * On every frame, pins the object held in player to the position of a Spine BoneFollower under the
 * acting player. It adds an offset whose x is mirrored when the player faces left. When the facing
 * has changed since the last snap, the object's yaw is negated to mirror it. If the object or the
 * follower is missing, the action finishes.
 */
using HutongGames.PlayMaker;
using UnityEngine;

[ActionCategory("ZalveLor")]
public class BarrelSnap : PlayerStateAction
{
	public FsmGameObject player;
	public FsmVector3 offset;

	private Spine.Unity.BoneFollower _follower;
	private bool _hasFlipped;
	private bool _lastFaceWasRight;
	
	public override void Reset()
	{
		player = null;
		_hasFlipped = false;
		_lastFaceWasRight = true;
	}

	public override void OnEnter()
	{
		_follower = playerCtrl.gameObject.GetComponentInChildren<Spine.Unity.BoneFollower>();
		_lastFaceWasRight = playerCtrl.facingRight;
		Snap();
	}

	public override void OnUpdate()
	{
		Snap();
	}

	private void Snap()
	{
		bool flip = !playerCtrl.facingRight;
		Vector3 offset1 = flip ? new Vector3(-offset.Value.x, offset.Value.y, offset.Value.z) : offset.Value;
		
		GameObject target = player.Value;
		if (target == null || _follower == null)
		{
			Finish();
			return;
		}
		player.Value.transform.position = _follower.transform.position + offset1;
		// True exactly when the facing has changed: now facing left after last facing right, or
		// now facing right after last facing left.
		if (!(flip ^ _lastFaceWasRight)) {
			_lastFaceWasRight = !flip;
			
			Vector3 euler = player.Value.transform.rotation.eulerAngles;
			player.Value.transform.rotation = Quaternion.Euler(euler.x, -euler.y, euler.z);
		}
	}
}
