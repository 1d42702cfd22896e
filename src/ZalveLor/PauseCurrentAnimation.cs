/*
 * Pauses the current animation of a set of players while the state runs and restores their
 * animation time scale on exit. The set is the owner-default target plus any game objects in
 * otherTargets. Each is resolved to its PlayerController and animation controller, on entry and
 * again on exit. Objects that are null or lack a PlayerController are skipped without logging.
 */
using HutongGames.PlayMaker;
using System.Linq;
using UnityEngine;

namespace ZalveLor
{
    [ActionCategory("ZalveLor/Animation")]
    public class PauseCurrentAnimation : PlayerStateAction
    {
        public FsmOwnerDefault targetPlayer;

        [ArrayEditor(VariableType.GameObject)]
        public FsmArray otherTargets;

        public FsmFloat delay;
        public FsmFloat duration;

        PlayerController _targetPlayer;

        public override void OnEnter()
        {
            if (targetPlayer != null)
            {
                var target = Fsm.GetOwnerDefaultTarget(targetPlayer);
                if (target != null)
                {
                    _targetPlayer = target.GetComponent<PlayerController>();
                    if (_targetPlayer != null)
                    {
                        var animCtrl = _targetPlayer.AnimationCtrl;
                        if (animCtrl == null)
                        {
                            // A player without an animation controller logs an error and finishes
                            // the action, returning before any later targets are paused.
                            Debug.LogError(LogTag + "selected player " + _targetPlayer.name +
                                           " does not have an AnimationController attached.");
                            Finish();
                            return;
                        }

                        // Every target gets the same delay and duration.
                        animCtrl.PauseCurrentAnimation(delay.Value, duration.Value);
                    }
                }
            }

            // otherTargets is processed after the owner target, so an error on the owner also
            // leaves all of these unpaused.
            if (otherTargets != null)
            {
                var otherPlayers = otherTargets.Values.Cast<GameObject>();
                foreach (var player in otherPlayers)
                {
                    if (player == null) continue;

                    var targetPlayer = player.GetComponent<PlayerController>();
                    if (targetPlayer == null) continue;

                    var animCtrl = targetPlayer.AnimationCtrl;
                    if (animCtrl == null)
                    {
                        // The same early stop applies here: players after this one in the array
                        // are left unpaused.
                        Debug.LogError(LogTag + "selected player " + targetPlayer.name +
                                       " does not have an AnimationController attached.");
                        Finish();
                        return;
                    }

                    animCtrl.PauseCurrentAnimation(delay.Value, duration.Value);
                }
            }
        }

        /// <summary>
        /// OnExit repeats the lookup instead of reusing _targetPlayer, so it resets whichever
        /// players the targets resolve to at exit time.
        /// </summary>
        public override void OnExit()
        {
            if (targetPlayer != null)
            {
                var target = Fsm.GetOwnerDefaultTarget(targetPlayer);
                if (target != null)
                {
                    _targetPlayer = target.GetComponent<PlayerController>();
                    if (_targetPlayer != null)
                    {
                        var animCtrl = _targetPlayer.AnimationCtrl;
                        if (animCtrl == null)
                        {
                            Debug.LogError(LogTag + "selected player " + _targetPlayer.name +
                                           " does not have an AnimationController attached.");
                            // Returning here leaves the time scale of this target and all later
                            // ones unreset.
                            Finish();
                            return;
                        }
                        animCtrl.ResetAnimationTimeScale();
                    }
                }
            }

            if (otherTargets != null)
            {
                var otherPlayers = otherTargets.Values.Cast<GameObject>();
                foreach (var player in otherPlayers)
                {
                    if (player == null) continue;

                    var targetPlayer = player.GetComponent<PlayerController>();
                    if (targetPlayer == null) continue;

                    var animCtrl = targetPlayer.AnimationCtrl;
                    if (animCtrl == null)
                    {
                        // As on entry, a missing animation controller leaves the remaining array
                        // entries unreset.
                        Debug.LogError(LogTag + "selected player " + targetPlayer.name +
                                       " does not have an AnimationController attached.");
                        Finish();
                        return;
                    }
                    animCtrl.ResetAnimationTimeScale();
                }
            }
        }
    }
}
