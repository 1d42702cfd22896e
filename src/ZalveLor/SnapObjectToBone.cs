/*
 * Ties a target to a named BoneFollower of the player with a stiff spring while the state is
 * active. On entry it adds a kinematic Rigidbody and a SpringJoint to the follower, reparents the
 * target under it, and freezes the dragged body's z position and rotation. OnExit undoes all of
 * this. The dragged body is the PlayerController's rigidbody if the target has a controller,
 * otherwise its own Rigidbody.
 */
using System;
using System.Linq;
using ZalveLor;
using HutongGames.PlayMaker;
using JetBrains.Annotations;
using Spine.Unity;
using UnityEngine;
using Object = UnityEngine.Object;

namespace ZalveLor
{
	[PublicAPI]
	public class SnapObjectToBone:PlayerStateAction
	{
		public FsmGameObject target;
		public FsmString boneFollowerName;

		private BoneFollower _follower;
		private Rigidbody _draggerRb, _draggedRb;
		private SpringJoint _draggerJoint;
		private PlayerController _targetPlayer;
		private Transform _oldParent;
		private RigidbodyConstraints _oldConstraints;

		public override void OnEnter()
		{
			_targetPlayer = target.Value.GetComponent<PlayerController>();
			_draggedRb = _targetPlayer == null ? target.Value.GetComponent<Rigidbody>() : _targetPlayer.rigidbody;

			_follower = playerCtrl.GetComponentsInChildren<BoneFollower>()
				.SingleOrDefault(bf => bf.gameObject.name == boneFollowerName.Value);
			// Throws when no follower has that name; SingleOrDefault also throws when two do.
			if (_follower == null)
				throw new Exception("Selected bone follower does not exist.");

			_draggerRb = _follower.gameObject.AddComponent<Rigidbody>();
			_draggerRb.isKinematic = true;

			_oldParent = target.Value.transform.parent;
			target.Value.transform.SetParent(_follower.transform);

			_oldConstraints = _draggedRb.constraints;
			_draggedRb.constraints = RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotation;

			_draggerJoint = _follower.gameObject.AddComponent<SpringJoint>();
			_draggerJoint.connectedBody = _draggedRb;
			_draggerJoint.spring = 1000.0f;
			_draggerJoint.damper = 0.0f;
			_draggerJoint.minDistance = 0.0f;
			// Zero min and max distance make the spring pull the target right onto the follower.
			_draggerJoint.maxDistance = 0.0f;
			_draggerJoint.tolerance = 0.025f;
		}

		public override void OnExit()
		{
			// Both added components are removed, the joint before the body it depends on, so the
			// follower carries nothing over into the next use.
			Object.Destroy(_draggerJoint);

			Object.Destroy(_draggerRb);
			target.Value.transform.SetParent(_oldParent);
			_draggedRb.constraints = _oldConstraints;
		}
	}
}
