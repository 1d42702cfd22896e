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

            // Keeps the distance of the last Ground-tagged hit in the array. RaycastAll does not
            // sort its hits, so this is not always the nearest.
            foreach (var hit in hits)
            {
                if (hit.collider.gameObject.CompareTag(Tags.Ground))
                {
                    _distance = hit.distance;
                }
            }
                
            // _distance starts at zero and keeps its old value when nothing is hit, so the event
            // can fire with no ground below.
            if (_distance <= minDistance.Value)
            {
                Fsm.Event(minDistanceEvent);
            }
        }
    }
}
