/*
 * After checkStartDelay seconds in the state, checks each frame where a target player stands
 * relative to the owning player. It sends stopEvent and finishes once the target is at least
 * minPlayerDistance away on x and OnTheBackOf holds for it.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace ZalveLor
{
    public class ChargeStopListener:PlayerStateAction
    {
        public FsmFloat minPlayerDistance;
        public FsmEvent stopEvent;
        public FsmGameObject targetPlayer;
        public FsmFloat checkStartDelay;

        private PlayerController _targetPlayer;
        private float _startTime;
        
        public override void OnEnter()
        {
            _targetPlayer = targetPlayer.Value.GetComponent<PlayerController>();
            if (_targetPlayer == null)
            {
                Debug.LogError(LogTag + "target player has no PlayerController");
                Finish();
            }

            _startTime = Utilities.GetCurrentGameTime();
        }
        
        public override void OnUpdate()
        {
            var elapsedTime = Utilities.GetElapsedTimeSince(_startTime);
            // With checkStartDelay at 0.5, nothing is checked and no stop can fire in the first
            // half second.
            if (elapsedTime < checkStartDelay.Value) return;
            
            var posChar = playerCtrl.transform.position;
            var posPlayer = _targetPlayer.transform.position;
            
            // Only horizontal distance counts: a player at x=2 and a target at x=-1 give 3, which
            // meets a minimum of 3.
            var isProperDistance = Mathf.Abs(posPlayer.x - posChar.x) >= minPlayerDistance.Value;
            var targetIsOnBack = Utilities.Object.OnTheBackOf(playerCtrl, _targetPlayer.transform);

            if (isProperDistance && targetIsOnBack)
            {
                Fsm.Event(stopEvent);
                Finish();
            }
        }
    }
}
