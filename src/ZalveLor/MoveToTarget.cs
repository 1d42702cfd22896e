/*
 * Teleports this player onto a named move target owned by another player, resolving the target
 * once on entry.
 */
using UnityEngine;
using HutongGames.PlayMaker;

namespace ZalveLor
{
    [ActionCategory("ZalveLor/Movement")]
    public class MoveToTarget : PlayerStateAction
    {
        public FsmOwnerDefault who;
        [CheckForComponent(typeof(PlayerController))]
        public FsmOwnerDefault toWhom;
        public string targetId;

        private PlayerController _toWhom;
        private MoveTargetCtrl _target;

        public override void OnEnter()
        {
            Init();
            Move();
        }

        private void Init()
        {
            _toWhom = Fsm.GetOwnerDefaultTarget(toWhom).GetComponent<PlayerController>();
            // Looks up the target by targetId in the other player's MoveTargets; Move then copies
            // its world position to this player's transform.
            _target = _toWhom.MoveTargets.GetTarget(targetId);
        }

        private void Move()
        {
            playerCtrl.transform.position = _target.transform.position;
        }
    }
}
