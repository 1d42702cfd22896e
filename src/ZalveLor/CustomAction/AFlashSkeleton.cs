/*
 * Action that asks the target's animation controller to flash its skeleton with the set blink
 * count, shader, colour and delay; other players are ignored.
 */
using UnityEngine;

namespace ZalveLor.CustomAction
{
    public class AFlashSkeleton : PlayerControllerAction
    {
        public int blinkCount;
        public Shader fillShader;
        public Color flashColor = Color.red;
        public float delay;

        public override void Execute(PlayerController target, params PlayerController[] others)
        {
            if (target != null) target.AnimationCtrl.FlashSkeleton(blinkCount, fillShader, flashColor, delay);
        }

        /// <summary>
        /// There is nothing to undo, so Revert is empty.
        /// </summary>
        public override void Revert()
        {
        }
    }
}
