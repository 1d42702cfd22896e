/*
 * On entry, shakes the skeleton of the target player and of each player in otherPlayers. Every
 * call passes the profile's duration, intensity and unscaled-time flag, together with the action's
 * delay.
 */
using System.Linq;
using HutongGames.PlayMaker;
using UnityEngine;

namespace ZalveLor
{
    public class ShakeSkeleton : PlayerStateAction
    {
        [CheckForComponent(typeof(PlayerController))]
        public FsmOwnerDefault targetPlayer;

        [ArrayEditor(VariableType.GameObject)] public FsmArray otherPlayers;

        public SkeletonShakeProfile shakeProfile;
        public FsmFloat delay;

        public override void OnEnter()
        {
            if (targetPlayer != null)
            {
                // The target resolves to the FSM owner or to a chosen object. If it resolves to
                // nothing, that player is skipped but the players in the array are still shaken.
                GameObject go = Fsm.GetOwnerDefaultTarget(targetPlayer);
                if (go != null)
                {
                    PlayerController controller = go.GetComponent<PlayerController>();
                    controller.ShakeSkeleton(shakeProfile.duration, shakeProfile.intensity, shakeProfile.unscaledTime,
                        delay.Value);
                }
            }

            if (otherPlayers != null)
            {
                foreach (GameObject p in otherPlayers.Values.Cast<GameObject>())
                {
                    // Empty slots in the array are passed over without stopping the loop.
                    if (p == null) continue;
                    PlayerController controller = p.GetComponent<PlayerController>();
                    controller.ShakeSkeleton(shakeProfile.duration, shakeProfile.intensity, shakeProfile.unscaledTime,
                        delay.Value);
                }
            }
        }
    }
}
