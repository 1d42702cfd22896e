/*
 * Action base run on a target player and optional others, paired with a Revert step.
 */
using UnityEngine;

namespace ZalveLor.CustomAction
{
    public abstract class PlayerControllerAction : CustomAction
    {
        public abstract void Execute(PlayerController target, params PlayerController[] others);
        public abstract void Revert();
    }
}
