/*
 * On each update, copies multiplier, lerps its x toward the horizontal input times that x by
 * valueUpdateTime times deltaTime, and stores the vector in storeResult. The copy is refreshed
 * every update, so no easing accumulates across frames.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace ZalveLor
{
	public class AirborneVelocityInputListener : PlayerStateAction
	{
		
		public FsmVector3 multiplier;
		public FsmVector3 storeResult;
		public FsmFloat valueUpdateTime;

		private Vector3 _tmpMul;

		public override void OnEnter ()
		{
			_tmpMul = multiplier.Value;
		}

		public override void OnUpdate ()
		{
			_tmpMul = multiplier.Value;
			var horizontal = playerCtrl.inputCtrl.getInput (InputManager.InputAction.MoveHorizontal);
			var newHorz = horizontal * _tmpMul.x;
			Debug.Log (newHorz);
			_tmpMul.x = Mathf.Lerp (_tmpMul.x, newHorz, valueUpdateTime.Value * Time.deltaTime);

			storeResult.Value = _tmpMul;
		}
	}
}
