/*
 * Screens hit triggers that reach one body region of a player and turns each accepted hit into a
 * reaction or a block through the player's HitController. OnTriggerEnter rejects a trigger that
 * has no data, excludes this player or character, fails its conditions, or carries the action name
 * and timestamp already recorded. On acceptance, that action stamp is written to every HitCollider
 * of the same player, so one attack touching several regions reacts only once. BeforeHitReceived
 * and AfterHitReceived are raised around the reaction.
 */
using System;
using System.Linq;
using UnityEngine;

namespace ZalveLor
{
    public class HitCollider : MonoBehaviour
    {
        /// <summary>
        /// Matched against each specific reaction's hitCollider to choose a region-specific
        /// reaction.
        /// </summary>
        public HitCollider.Position position;
        public bool debug;
        /// <summary>
        /// The last-action fields are written by whichever collider of this player accepts a hit,
        /// not only by this one.
        /// </summary>
        [HideInInspector]
        public string lastActionName;
        [HideInInspector]
        public float lastActionTimestamp;
        [HideInInspector]
        public Trigger lastHitTrigger;
        public event EventHandler<HitDetectedEventArgs> BeforeHitReceived;
        public event EventHandler<HitDetectedEventArgs> AfterHitReceived;

        /// <summary>
        /// Attackers whose character is listed here can hit even while this component is disabled.
        /// </summary>
        public PlayerController.Character[] UnhittableCharacterExceptions { get; set; }
        public PlayerController playerCtrl { get; private set; }
        public bool isBlocking { get; set; }
        public GameObject lastOffender { get; set; }
        private new Collider collider;
        private HitController hitCtrl;
        private HitCollider[] _hitColliders;

        public enum Position
        {
            FrontUpper,
            BackUpper,
            FrontLower,
            BackLower,
        }

        private void Awake()
        {
            playerCtrl = GetComponentInParent<PlayerController>();
            playerCtrl.Death += onPlayerDeath;
            isBlocking = false;
            lastActionName = null;
            collider = GetComponent<Collider>();
            hitCtrl = GetComponentInParent<HitController>();
            // Includes inactive colliders and this one, so the dedupe stamp reaches every region.
            _hitColliders = playerCtrl.GetComponentsInChildren<HitCollider>(true);
        }

        public void OnTriggerEnter(Collider other)
        {
            var trigger = other.GetComponent<Trigger>();
            if (trigger == null) return;
            // The enabled check is skipped only when the attacker's character is in the exception
            // list.
            if (UnhittableCharacterExceptions != null && trigger != null && trigger.playerCtrl != null)
            {
                if(UnhittableCharacterExceptions.Contains(trigger.playerCtrl.character))
                {
                    Debug.Log("Allowing hit because it contains an exception for a character");
                } else if (!enabled) return;
            }
            else if (!enabled) return;

            if (trigger == null)
            {
                Debug.LogError("Trigger was null for some reason, skipping");
                return;
            }

            if (trigger.data == null)
            {
                Debug.LogError("Trigger data was null for some reason, skipping");
                return;
            }

            if (trigger.data.exclude == playerCtrl) return;
            if (trigger.data.excludeCharacter && trigger.data.character == playerCtrl.character) return;
            if (trigger.data.conditions != null)
            {
                // Each condition is checked against the receiving player; an empty array passes
                // because All is true on no elements.
                bool allConditionsMet = trigger.data.conditions.All(c => c.Check(null, playerCtrl));
                if(!allConditionsMet)
                {
                    return;
                }
            }
            
            var sameActionName = trigger.data.actionName == lastActionName;     
            // The tolerance of float.Epsilon makes this an exact match in practice, so one
            // attack's stamp matches only itself.
            var isSameTimestamp = System.Math.Abs(trigger.data.actionTimestamp - lastActionTimestamp) < float.Epsilon;
            // A second region hit by the same swing stops here, because the first region already
            // stamped all colliders.
            if ( sameActionName && isSameTimestamp ) return;

            if (BeforeHitReceived != null)
            {
                BeforeHitReceived(this, new HitDetectedEventArgs
                {
                    offender = trigger.playerCtrl,
                    data = trigger.data
                });
            }
            
            // The trigger is told about this player before the shared stamps are updated and the
            // reaction runs.
            trigger.addHitPlayer(playerCtrl);
            foreach (var hitCollider in _hitColliders)
            {
                hitCollider.lastActionName = trigger.data.actionName;
                hitCollider.lastActionTimestamp = trigger.data.actionTimestamp;
                hitCollider.lastHitTrigger = trigger;
            }

            // While blocking, a blockBreak attack still reacts unless canBlockAllAttacks is set;
            // every other case only sends BLOCK to the actions FSM.
            if (isBlocking)
            {
                if (!hitCtrl.canBlockAllAttacks)
                {
                    if (trigger.data.blockBreak)
                    {
                        // A reaction listed for this region overrides the trigger's general name,
                        // damage and knockback.
                        var col_reaction = trigger.data.specificReactions.FirstOrDefault(reaction => reaction.hitCollider == position);
                        if (col_reaction != null)
                        {
                            hitCtrl.triggerReaction(col_reaction.reactionName, col_reaction.damage, col_reaction.knockback, trigger);
                        }
                        else
                        {
                            // Unlike the unblocked branch, silent is not passed here, so the
                            // default false applies.
                            hitCtrl.triggerReaction(trigger.data.reactionName, trigger.data.damage, trigger.data.knockback, trigger);
                        }
                            
                    } else
                    {
                        playerCtrl.actionsFsm.SendEvent(FsmEvents.BLOCK);
                    }
                } else
                {
                    playerCtrl.actionsFsm.SendEvent(FsmEvents.BLOCK);
                }
            }
            else
            {
                // Example: with a specific reaction for BackLower, a hit on the BackLower collider
                // uses that entry, while FrontUpper falls back to the trigger data.
                var col_reaction = trigger.data.specificReactions.FirstOrDefault(reaction => reaction.hitCollider == position);
                if (col_reaction != null)
                {
                    hitCtrl.triggerReaction(col_reaction.reactionName, col_reaction.damage, col_reaction.knockback, trigger, trigger.data.silent);
                }
                else
                {
                    hitCtrl.triggerReaction(trigger.data.reactionName, trigger.data.damage, trigger.data.knockback, trigger, trigger.data.silent);
                }
              
            }

            if (AfterHitReceived != null)
            {
                AfterHitReceived(this, new HitDetectedEventArgs
                {
                    offender = trigger.playerCtrl,
                    data = trigger.data
                });
            }
        }

        private void onPlayerDeath(PlayerController player)
        {
        }
    }
}
