/*
 * Sizes the main capsule collider for the player's current stance and remembers the stance id.
 * Awake gathers every StanceCtrl child, including inactive ones, then applies defaultStanceId.
 */
using UnityEngine;

namespace ZalveLor
{
    public class StancesCtrl : BaseBehaviour
    {
        public string defaultStanceId;
        public CapsuleCollider mainCollider;

        public bool useBoxCollider;
        public BoxCollider boxCollider;

        private StanceCtrl[] _allStances;
        private string _currentStance;

        private void Awake()
        {
            _allStances = GetComponentsInChildren<StanceCtrl>(true);

            SetStance(defaultStanceId);
        }

        public void SetStance(string id)
        {
            // Sliding and Crouching both give height 1 centred at y 0.55; any other id, including
            // null, gives height 2 at y 1. Only center.y changes.
            switch (id)
            {
                case "Sliding":
                case "Crouching":
                    mainCollider.height = 1;
                    var centerCd = mainCollider.center;
                    centerCd.y = .55f;
                    mainCollider.center = centerCd;
                    break;
                default:
                    mainCollider.height = 2;
                    centerCd = mainCollider.center;
                    centerCd.y = 1f;
                    mainCollider.center = centerCd;
                    break;
            }

            // The id is stored as given even when it matches neither named case.
            _currentStance = id;
        }

        public string GetCurrentStance()
        {
            return _currentStance;
        }
    }
}
