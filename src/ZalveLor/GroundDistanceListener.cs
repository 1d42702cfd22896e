using HutongGames.PlayMaker;
using UnityEngine;

namespace ZalveLor
{
    public class GroundDistanceListener : PlayerStateAction
    {
        public FsmFloat minDistance;
        public FsmEvent minDistanceEvent;
        public FsmFloat from;

        private float _distance;
        private float _start;

        public override void OnEnter()
        {
            _start = Utilities.GetCurrentGameTime();
        }

        /// <summary>
        /// Waits "from" seconds after entering before checking ground distance.
        /// </summary>
        public override void OnUpdate()
        {
            if (Utilities.GetElapsedTimeSince(_start) < from.Value) return;
            var hits = Physics.RaycastAll(
                playerCtrl.transform.position,
                playerCtrl.transform.TransformDirection(Vector3.down),
                Mathf.Infinity
            );

            // Keeps the distance of the nearest Ground-tagged hit. RaycastAll does not
            // sort its hits, so the smallest distance is taken.
            _distance = Mathf.Infinity;
            foreach (var hit in hits)
            {
                if (hit.collider.gameObject.CompareTag(Tags.Ground))
                {
                    _distance = Mathf.Min(_distance, hit.distance);
                }
            }
                
            // _distance is reset to infinity on every update, so the event
            // does not fire with no ground below.
            if (_distance <= minDistance.Value)
            {
                Fsm.Event(minDistanceEvent);
            }
        }
    }
}
