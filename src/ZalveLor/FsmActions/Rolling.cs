/*
 * Adds a configured ZalveLor.Rolling component and raises IsRolling while the state is active;
 * exit destroys that component and clears the flag. Each entry adds a fresh component.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace ZalveLor.FsmActions {
	[ActionCategory("ZalveLor/PlayerCtrl")]
	public class Rolling : PlayerStateAction {
		public RollCtrl.RollGenericType type;
		public FsmVector3 direction;
		ZalveLor.Rolling rolling;

		public override void OnEnter () {
			rolling = playerCtrl.gameObject.AddComponent<ZalveLor.Rolling>();
			rolling.rollType = type;
			rolling.direction = direction.Value;
			playerCtrl.IsRolling = true;
		}

		public override void OnExit () {
			UnityEngine.Object.Destroy(rolling);
			playerCtrl.IsRolling = false;
		}
	}
}
