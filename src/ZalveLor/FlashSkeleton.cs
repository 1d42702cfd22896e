/*
 * Makes one target player's skeleton flash, along with any number of listed players. Each player's
 * animation controller gets the same blink count, fill shader, colour and delay. The target is
 * skipped when it is unset or resolves to no object.
 */
using System.Linq;
using HutongGames.PlayMaker;
using UnityEngine;

namespace ZalveLor {
    public class FlashSkeleton : PlayerStateAction {
        [CheckForComponent(typeof(PlayerController))]
        public FsmOwnerDefault targetPlayer;

        [ArrayEditor(VariableType.GameObject)]
        public FsmArray otherPlayers;

        public FsmInt blinkCount;

        public Shader fillShader;

        public Color flashColor = Color.red;

        public FsmFloat delay;

        public override void OnEnter() {
            if (targetPlayer != null) {
                var target = Fsm.GetOwnerDefaultTarget(targetPlayer);
                if (target != null) {
                    var playerCtrl = target.GetComponent<PlayerController>();
                    playerCtrl.AnimationCtrl.FlashSkeleton(blinkCount.Value, fillShader, flashColor, delay.Value);
                }
            }

            if (otherPlayers != null) {
                // Each array entry is cast to GameObject and must carry a PlayerController.
                foreach (var playerObject in otherPlayers.Values.Cast<GameObject>()) {
                    var playerCtrl = playerObject.GetComponent<PlayerController>();
                    playerCtrl.AnimationCtrl.FlashSkeleton(blinkCount.Value, fillShader, flashColor, delay.Value);
                }
            }
        }
    }
}
