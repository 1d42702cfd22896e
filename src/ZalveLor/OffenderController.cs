/*
 * Keeps offendedName set to the name of the player GameObject that the character's AI is
 * targeting, but only while the evasion controller reports the attack as avoidable. Start looks up
 * a named PlayMaker FSM, an AITargetCtrl among the children (inactive ones included) and an
 * EvasionTargetController on the same object, and it logs any of these that is missing. Update
 * refreshes the name every frame and writes an empty string while the attack is not avoidable.
 */
using UnityEngine;

namespace ZalveLor
{
    public class OffenderController : MonoBehaviour
    {
        public string fsmName;

        public AttackStatusesSet statuses;

        #region Properties

        public string offendedName;

        #endregion

        private PlayMakerFSM _fsm;
        private AITargetCtrl _aiTargetCtrl;
        private EvasionTargetController _evasionTargetController;

        private void Start()
        {
            offendedName = string.Empty;

            _fsm = PlayMakerFSM.FindFsmOnGameObject(gameObject, fsmName);
            if (_fsm == null)
            {
                Debug.Log("Fsm does not exist - " + GetComponentInParent<PlayerController>().name);
            }

            _aiTargetCtrl = GetComponentInChildren<AITargetCtrl>(true);
            if (_aiTargetCtrl == null)
            {
                Debug.Log("Ai target controller does not exist on this game object");
            }

            _evasionTargetController = GetComponent<EvasionTargetController>();
            if (_evasionTargetController == null)
            {
                Debug.Log("Evasion controller does not exist on this game object");
            }
        }

        private void Update()
        {
            // While either controller is missing or disabled, offendedName is not touched and
            // keeps its last value.
            if (_aiTargetCtrl == null || !_aiTargetCtrl.enabled || _evasionTargetController == null || !_evasionTargetController.enabled)
            {
                return;
            }

            offendedName = _evasionTargetController.Avoidable ? GetOffendedName() : string.Empty;
        }

        private string GetOffendedName()
        {
            // Each missing link (target, player or GameObject) gives an empty name instead of an
            // exception.
            var target = _aiTargetCtrl.currTarget;
            if (target == null)
            {
                Debug.Log("GetOffendedName() - currTarget is null.");
                return string.Empty;
            }

            var player = target.targetPlayer;
            if (player == null)
            {
                Debug.Log("GetOffendedName() - targetPlayer is null.");
                return string.Empty;
            }

            var playerGameObject = player.gameObject;

            return playerGameObject == null ? string.Empty : playerGameObject.name;
        }
    }
}
