/*
 * Reversible action that turns off hit colliders on a target and on any other players, remembering
 * them so that Revert can turn the same colliders back on.
 */
using System.Linq;

namespace ZalveLor.CustomAction
{
    public class ADisableHitColliders : PlayerControllerAction
    {
        private PlayerController _target;
        private PlayerController[] _others;

        public override void Execute(PlayerController target, params PlayerController[] others)
        {
            if (target != null)
                target.EnableHitColliders(false);

            if (others != null)
                others.ToList().ForEach(t => t.EnableHitColliders(false));

            // Stored even when null, so Revert skips whatever was null; a second Execute replaces
            // the earlier set, and Revert then restores only the newer one.
            _target = target;
            _others = others;
        }

        public override void Revert()
        {
            if (_target != null)
                _target.EnableHitColliders(true);

            if (_others != null)
                _others.ToList().ForEach(t => t.EnableHitColliders(true));
        }
    }
}
