/*
 * Watches the player's WallCheckController and, on each wall found, records that wall and sends
 * targetFsmEvent to the reactions FSM when canSendEvent is set and the hit is fast and airborne.
 * Refresh clears both the flag and the last wall, so no further event is sent until canSendEvent
 * is set again.
 */
using ZalveLor.NewZalveLor.Scripts.Utilities;
using UnityEngine;

namespace ZalveLor
{
    public class WallHitCtrl : PlayerBehaviour, IRefreshable
    {
        public float minVelocity;
        public string targetFsmEvent;
        public bool canSendEvent;

        private WallCheckController _wallCheckCtrl;

        public GameObject LastHitWall { get; private set; }

        private void OnEnable()
        {
            _wallCheckCtrl = PlayerCtrl.GetComponentInChildren<WallCheckController>();
            _wallCheckCtrl.OnWallFound += OnWallFound;
        }

        private void OnDisable()
		{
			_wallCheckCtrl.OnWallFound -= OnWallFound;
		}

        private void OnWallFound(object sender, WallCheckController.WallEventArgs e)
        {
            LastHitWall = e.instance;
            
            var xVelocity = PlayerCtrl.rigidbody.velocity.x;

            var inAir = !PlayerCtrl.grounded;
            // Requires the reactions FSM to be the one currently running.
            var isTriple = PlayerCtrl.FsmCtrl.CurrFsm == PlayerCtrl.reactionsFsm;
            // Only horizontal speed counts; with minVelocity 5, x = -6 passes and x = 4 does not.
            var validVelocity = Mathf.Abs(xVelocity) > minVelocity;

            var shouldTriggerEvent = validVelocity && inAir && isTriple;

            if (shouldTriggerEvent && canSendEvent)
            {
                PlayerCtrl.reactionsFsm.SendEvent(targetFsmEvent);
            }
        }

        public void Refresh()
        {
            canSendEvent = false;
            LastHitWall = null;
        }
    }
}
