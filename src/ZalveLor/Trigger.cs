/*
 * A hit-detection collider for a player action. It starts disabled and is switched on or off by
 * action-trigger data whose triggerName equals this trigger's name. While it is enabled,
 * addHitPlayer records each hit player, the last player hit and the hit time, then raises
 * PlayerHit. Refresh disables the collider.
 */
using System.Collections.Generic;
using ZalveLor.NewZalveLor.Scripts.Utilities;
using UnityEngine;

namespace ZalveLor
{
    [RequireComponent(typeof(Collider))]
    public class Trigger : MonoBehaviour, IRefreshable
    {
        public delegate void TriggerEventHandler(Trigger trigger);

        protected Collider collider;
        /// <summary>
        /// Compared with triggerData.triggerName to decide whether an enable or disable applies to
        /// this trigger.
        /// </summary>
        public string name;

        public event TriggerEventHandler PlayerHit;

        public ActionTriggerData data { get; protected set; }

        /// <summary>
        /// Reads and writes the collider's flag, so it needs the collider assigned in Start first.
        /// </summary>
        public bool enabled
        {
            get => collider.enabled;
            protected set => collider.enabled = value;
        }

        public PlayerController playerCtrl { get; protected set; }

        public PlayerController lastHitPlayer { get; set; }

        public float lastHitTime { get; set; }

        public List<PlayerController> hitPlayers { get; set; }

        protected virtual void Start()
        {
            collider = GetComponent<Collider>();
            playerCtrl = GetComponentInParent<PlayerController>();
            // Stays disabled until a matching enable arrives.
            enabled = false;

            lastHitPlayer = null;
            lastHitTime = 0;
        }

        protected virtual void OnActionTriggerEnable(ActionTriggerData triggerData)
        {
            if (name == triggerData.triggerName)
            {
                enabled = true;
                // Each enable starts a new hit list, so players hit in an earlier activation can
                // be hit again.
                hitPlayers = new List<PlayerController>();
                data = triggerData;
            }
        }

        protected virtual void OnActionTriggerDisable(ActionTriggerData triggerData)
        {
            if (name == triggerData.triggerName)
            {
                // Disabling keeps both hitPlayers and data from the last activation.
                enabled = false;
            }
        }

        public void addHitPlayer(PlayerController player)
        {
            // hitPlayers is created only by a matching enable, so that enable must come first.
            // Duplicate players are not checked here.
            hitPlayers.Add(player);
            lastHitPlayer = player;
            lastHitTime = Time.time;
            if (PlayerHit != null)
            {
                PlayerHit(this);
            }
        }

        public void Refresh()
        {
            // The null check covers a Refresh that arrives before Start has assigned the collider.
            if (collider != null)
            {
                collider.enabled = false;
            }
        }
    }
}
