/*
 * On entry, restores the target's PlayerController life to maxLife; the target defaults to the
 * owner, and the action is not finished here.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace ZalveLor {
  public class ResetHP : PlayerStateAction {
    public FsmOwnerDefault target;
		private PlayerController _target;

    public override void OnEnter() {
      _target = Fsm.GetOwnerDefaultTarget(target).GetComponent<PlayerController>();
			_target.life = _target.maxLife;
    }
  }
}
