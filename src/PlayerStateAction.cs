/*
 * Base for player actions. It finds and caches the PlayerController above the FSM's GameObject,
 * using the host's GameObject inside a sub-FSM, and the AnimationController below that controller.
 */
using HutongGames.PlayMaker;
using UnityEngine;

public class PlayerStateAction:FsmStateAction
{
	private PlayerController _playerCtrl;
	private AnimationController _animationCtrl;

	protected string LogTag => $"{GetType().Name} - {playerCtrl.name} - {Fsm.ActiveStateName} - ";

	public PlayerController playerCtrl {
		get {
			var ownerGO = Fsm.IsSubFsm ? Fsm.Host.GameObject : Owner;

			if (_playerCtrl == null && ownerGO != null) {
				_playerCtrl = ownerGO.GetComponentInParent<PlayerController>();
				if (_playerCtrl == null) {
					Debug.LogError("No PlayerController found, disabling FSM.");
					// With no controller, the whole FSM is stopped and the getter returns null,
					// retrying on later calls.
					Fsm.Stop();
				}
			}

			return _playerCtrl;
		}
	}

	public AnimationController animationCtrl {
		get {
			if (_animationCtrl == null && playerCtrl != null) {
				_animationCtrl = playerCtrl.GetComponentInChildren<AnimationController>();
			}

			return _animationCtrl;
		}
	}
}
