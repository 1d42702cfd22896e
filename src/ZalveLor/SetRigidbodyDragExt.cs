/*
 * Applies newDrag to the player's rigidbody only during a time window measured from state entry,
 * and uses the drag saved at entry outside that window. The check runs every frame, and exit
 * restores the entry drag.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace ZalveLor
{
    public class SetRigidbodyDragExt : PlayerStateAction
    {
        public float newDrag;
        public FsmFloat from;
        public FsmFloat to;

        float _startTime;
        float _oldDrag;

        public override void OnEnter()
        {
            _startTime = Utilities.GetCurrentGameTime();
            _oldDrag = playerCtrl.rigidbody.drag;
        }

        public override void OnUpdate()
        {
            // Both bounds are inclusive. With from 0.2 and to 0.5, an elapsed time of 0.1 keeps
            // the old drag, 0.3 uses newDrag, and 0.6 returns to the old drag.
            var tooBeforeFrom = Utilities.GetElapsedTimeSince(_startTime) < from.Value;
            var tooAfter = Utilities.GetElapsedTimeSince(_startTime) > to.Value;

            if (!tooBeforeFrom && !tooAfter)
                playerCtrl.rigidbody.drag = newDrag;
            else
            {
                playerCtrl.rigidbody.drag = _oldDrag;
            }
        }

        public override void OnExit()
        {
            playerCtrl.rigidbody.drag = _oldDrag;
        }
    }
}
