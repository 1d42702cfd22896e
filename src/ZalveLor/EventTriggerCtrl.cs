/*
 * Relays the sibling PlayerSensor's enter and exit detections to a chosen player's state machine.
 * When the sensed player's character equals canTrigger, the enter or exit event name is sent to
 * targetPlayer's actions or reactions FSM, picked by enterFsm or exitFsm; targetPlayer, not the
 * sensed player, receives it.
 */
using ZalveLor.Sensors;
using UnityEngine;
using UnityEngine.Serialization;

namespace ZalveLor
{
    [RequireComponent(typeof(PlayerSensor))]
    public class EventTriggerCtrl : BaseBehaviour
    {
        public PlayerController.Character canTrigger;
        public PlayerController targetPlayer;
        public FsmType enterFsm;
        
        /// <summary>
        /// Keeps data saved under the old field name eventName loading into this field.
        /// </summary>
        [FormerlySerializedAs("eventName")]
        public string onEnterEvent;
        public FsmType exitFsm;
        public string onExitEvent;

        PlayerSensor _ps;

        void Awake()
        {
            _ps = GetComponent<PlayerSensor>();
        }

        void OnEnable()
        {
            _ps.PlayerFound += OnPlayerFound;
            _ps.PlayerLost += OnPlayerLost;
        }

        void OnDisable()
        {
            _ps.PlayerFound -= OnPlayerFound;
            _ps.PlayerLost -= OnPlayerLost;
        }

        private void OnPlayerFound(object sender, PlayerSensorEventArgs e)
        {
            if (e.player.character == canTrigger)
            {
                // Names that are empty or only whitespace send nothing.
                if (string.IsNullOrEmpty(onEnterEvent.Trim()))
                    return;
                // Any FsmType other than Actions selects the reactions FSM.
                var f = enterFsm == FsmType.Actions ? targetPlayer.FsmCtrl.ActionsFsm : targetPlayer.FsmCtrl.ReactionsFsm;
                f.Fsm.Event(onEnterEvent);
            }
        }

        private void OnPlayerLost(object sender, PlayerSensorEventArgs e)
        {
            if (e.player.character == canTrigger)
            {
                if (string.IsNullOrEmpty(onExitEvent.Trim()))
                    return;
                var f = exitFsm == FsmType.Actions ? targetPlayer.FsmCtrl.ActionsFsm : targetPlayer.FsmCtrl.ReactionsFsm;
                f.Fsm.Event(onExitEvent);
            }
        }
        
        private void OnDrawGizmos()
        {
            // Draws the editor icon one unit above the trigger.
            Vector3 iconPos = new Vector3(transform.position.x, transform.position.y + 1f, transform.position.z);
            Gizmos.DrawIcon(iconPos, "eventtrigger_icon.tiff");
        }

        private void OnDrawGizmosSelected()
        {
            if (targetPlayer == null)
                return;
            // When selected, a magenta line links the trigger to the player it drives.
            Gizmos.color = Color.magenta;
            Gizmos.DrawLine(transform.position, targetPlayer.transform.position);
        }
    }
}
