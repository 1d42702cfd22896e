/*
 * Attaches the target to the player's child BoneFollower with the configured name for as long as
 * the state lasts. On entry it moves the target onto the follower and reparents it there,
 * remembering the previous parent. On exit it restores that parent.
 */
using HutongGames.PlayMaker;
using UnityEngine;
using Spine.Unity;
using System.Linq;

namespace ZalveLor
{
	public class AttachObjectToBone : PlayerStateAction
	{
		public FsmGameObject target;

		public string boneFollowerName;

		private BoneFollower _bf;

		private Transform _oldParent;

		public override void OnEnter()
		{
			GetBoneFollower();
			// If no follower matched, the action has already finished and the target is left
			// untouched.
			if (_bf == null)
			{
				return;
			}
			target.Value.transform.position = _bf.transform.position;
			_oldParent = target.Value.transform.parent;
			target.Value.transform.SetParent(_bf.transform);
		}

		public override void OnExit()
		{
			if (_bf == null)
			{
				return;
			}
			target.Value.transform.SetParent(_oldParent);
		}

		private void GetBoneFollower()
		{
			_bf = (from b in playerCtrl.GetComponentsInChildren<BoneFollower>()
				where b.name == boneFollowerName
				select b).FirstOrDefault();
			if (_bf == null)
			{
				Debug.LogError(LogTag + "No bone follower named " + boneFollowerName);
				Finish();
			}
		}
	}
}
