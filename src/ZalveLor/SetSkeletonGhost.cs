/*
 * On entry, asks the player to show a skeleton ghost, colored with the player's own color
 * definition when autoDetectColor is set and with the preset's color otherwise.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace ZalveLor {
    public class SetSkeletonGhost : PlayerStateAction {
        public SkeletonGhostPreset preset;
        public bool autoDetectColor = true;

        Spine.Unity.Modules.SkeletonGhost _skeletonGhost;

        public override void OnEnter() {
            playerCtrl.ShowSkeletonGhost(0.2f, autoDetectColor ? playerCtrl.colorDefinition : preset.color);
        }

        public override void OnExit() {
        }
    }
}
