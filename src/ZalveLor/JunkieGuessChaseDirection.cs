/*
 * Picks the upper point when the target's Z is greater than the player's and the lower point
 * otherwise, then stores the horizontal direction toward that point and finishes.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace ZalveLor
{
	public class JunkieGuessChaseDirection : PlayerStateAction
	{
		public FsmGameObject target;

		public FsmGameObject upperPoint;

		public FsmGameObject lowerPoint;

		public FsmVector3 storeDirection;

		private Vector3 _dirToTarget;

		private GameObject _targetObj;

		private Transform _targetTransform;

		private Transform _myTransform;

		private Transform _selectedPoint;

		public override void OnEnter()
		{
			_targetObj = target.Value;
			_targetTransform = _targetObj.transform;
			_myTransform = playerCtrl.transform;
			bool targetIsUpper = _targetTransform.position.z > _myTransform.position.z;
			_selectedPoint = (targetIsUpper ? upperPoint.Value.transform : lowerPoint.Value.transform);
			_dirToTarget = (_selectedPoint.position - _myTransform.position).normalized;
			// Y is dropped after normalizing, so the stored vector can be shorter than one; for
			// example, (0.6, 0.8, 0) is stored as (0.6, 0, 0).
			Vector3 value = new Vector3(_dirToTarget.x, 0f, _dirToTarget.z);
			storeDirection.Value = value;
			Finish();
		}
	}
}
