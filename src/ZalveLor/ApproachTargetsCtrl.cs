/*
 * Gathers the ApproachTargetCtrl children once in Awake and looks them up by TargetPosition;
 * duplicate positions are logged as errors on Awake and on each Inspector validation.
 */
using System.Linq;
using ProBuilder2.Common;
using UnityEngine;

namespace ZalveLor
{
    public class ApproachTargetsCtrl : BaseBehaviour
    {
        private ApproachTargetCtrl[] _targets;

        void Awake()
        {
            _targets = GetComponentsInChildren<ApproachTargetCtrl>();
            CheckForDupes(_targets);
        }

        void OnValidate()
        {
            CheckForDupes(GetComponentsInChildren<ApproachTargetCtrl>());
        }

        void CheckForDupes(ApproachTargetCtrl[] targets)
        {
            // The passed array is replaced by a fresh child search, so both callers check the
            // current children.
            targets = GetComponentsInChildren<ApproachTargetCtrl>();
            var justOne = pbUtil.DistinctBy(targets, t => t.position).ToList();
            if (justOne.Count < targets.Length)
            {
                Debug.LogError(LogTag + "There are more targets with the same position, fix it.");
            }
        }

        public ApproachTargetCtrl GetTarget(TargetPosition position)
        {
            // SingleOrDefault returns null when no target has the position and throws if two share
            // it.
            return _targets.SingleOrDefault(t => t.position == position);
        }

        public ApproachTargetCtrl[] GetAllTargets()
        {
            return _targets;
        }
    }
}
