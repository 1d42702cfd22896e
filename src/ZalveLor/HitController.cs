/*
 * Applies a hit to the owning player: raises Hit, records the offender on the player's
 * HitColliders, subtracts life, and, unless the hit is silenced, hands HitEventData to PlayMaker
 * and fires an FSM event. The FSM event is the reaction name when the active state or a global
 * transition handles it, otherwise a fallback event chosen by the player's layer. One overload is
 * driven by a Trigger from HitCollider; the other takes ReactionData and an offender object. Only
 * the Trigger overload skips Rhino-on-Rhino hits and shakes the skeleton.
 */
using System;
using HutongGames.PlayMaker;
using UnityEngine;
using System.Linq;

namespace ZalveLor
{
    /// <summary>
    /// Payload of the Hit event, raised before life is reduced.
    /// </summary>
    public class HitEventArgs : System.EventArgs
    {
        public PlayerController offender;
        public string actionType;
        public float damage;
        public Vector3 knockback;
        public bool blockBreak;
        public Vector3 hitPoint;
    }

    public class HitController : MonoBehaviour
    {
        public bool debug;
        /// <summary>
        /// Read by HitCollider: when true, blocking stops even blockBreak attacks.
        /// </summary>
        public bool canBlockAllAttacks;

        public event EventHandler<HitEventArgs> Hit;

        public PlayerController playerCtrl { get; private set; }
        public FsmCtrl fsmCtrl { get; private set; }
        private PlayersManager _playersManager;

        private void Awake()
        {
            playerCtrl = GetComponentInParent<PlayerController>();

            fsmCtrl = playerCtrl.GetComponentInChildren<FsmCtrl>();
            // Cached once; a missing manager is treated as not allowing player-to-player
            // reactions.
            _playersManager = PlayersManager.Instance;
        }

        /// <summary>
        /// isTriggerReaction forces the FSM step even for silent hits; the blockBreak parameter is
        /// not read, the event takes blockBreak from the trigger data.
        /// </summary>
        public void triggerReaction(string reactionName, float damage, Vector3 knockback, Trigger trigger, bool silent = false, bool isTriggerReaction = false, bool blockBreak = false)
        {
            var me_isRhino = playerCtrl.character == PlayerController.Character.Rhino;
            var other_isRhino = trigger.playerCtrl.character == PlayerController.Character.Rhino;
            var ptp_is_ok = (_playersManager != null && _playersManager.allowPtpReaction);
            // Example: a Rhino hit by a Rhino with allowPtpReaction false returns here, so no
            // event fires and no life is lost.
            if (!enabled || (me_isRhino && other_isRhino && !ptp_is_ok)) return;

            if (Hit != null)
            {
                Hit(this, new HitEventArgs
                {
                    offender = trigger.playerCtrl,
                    actionType = reactionName,
                    damage = damage,
                    knockback = knockback,
                    blockBreak = trigger.data.blockBreak,
                    hitPoint = trigger.transform.position
                });
            }
            var hitColliders = playerCtrl.GetComponentsInChildren<HitCollider>();
            foreach (var hitCollider in hitColliders)
            {
                hitCollider.lastOffender = trigger.playerCtrl.gameObject;
            }
            // Life drops before the silence check, so silent hits still deal damage: silent with
            // damage 10 costs 10 life but sends no FSM event.
            playerCtrl.life -= damage;
            playerCtrl.ShakeSkeleton(0.3f, 1f, true, 0.05f);
            if (!isTriggerReaction) {
                if (silent || playerCtrl.getDamageSilently || playerCtrl.alwaysUnhittable) return;
            }
                       

            var eventData = new HitEventData
            {
                reactionName = reactionName,
                hitPoint = trigger.transform.position,
                knockback = knockback,
                trigger = trigger,
                offender = trigger.playerCtrl.gameObject,
                damage = damage
            };
            
            // Set before SendEvent so the receiving state's actions can read this hit's data.
            Fsm.EventData = eventData;

            PlayMakerFSM target;
            if (fsmCtrl != null)
            {
                FsmCtrl fsmController = playerCtrl.GetComponentInChildren<FsmCtrl>();
                // The chained assignment makes the reactions FSM current and also uses it as the
                // target.
                target = fsmController.CurrFsm = fsmController.ReactionsFsm;
            }
            else
            {
                target = playerCtrl.reactionsFsm != null ? playerCtrl.reactionsFsm : playerCtrl.actionsFsm;
            }

            var stateName = target.ActiveStateName;
            // SingleOrDefault throws if two states share the active name; with no match only
            // global transitions are considered.
            var currState = target.FsmStates.SingleOrDefault(state => state.Name == stateName);
            var fsmTransitions = currState != null ? currState.Transitions : new FsmTransition[] { };
            var globalTransitions = target.FsmGlobalTransitions;
            // A reaction is handled when any transition of the active state or any global
            // transition uses an event with that exact name.
            var canHandleTransition = fsmTransitions.Union(globalTransitions).Any(trans => trans.FsmEvent.Name == reactionName);

            if (debug)
            {
                if (canHandleTransition)
                {
                    // First cannot fail here because canHandleTransition already confirmed a
                    // match.
                    var transition = fsmTransitions.Union(globalTransitions).First(trans => trans.FsmEvent.Name == reactionName);
                    Debug.Log("Reaction for " + reactionName + " found in state " + transition.ToState);
                }
                else
                {
                    Debug.Log("Reaction for " + reactionName + " not found, falling back to default.");
                }
            }

            // The fallback depends on the receiving player's layer: JUGGLE_PUSH on the projectile
            // layer, REACTION otherwise.
            var eventName = playerCtrl.gameObject.layer != Layers.Projectile ? FsmEvents.REACTION : FsmEvents.JUGGLE_PUSH;
            target.SendEvent(canHandleTransition ? reactionName : eventName);
        }

        /// <summary>
        /// Same flow without a Trigger: no Rhino check, no skeleton shake, and the hit point is the
        /// collider whose position matches reactionData.hitCollider.
        /// </summary>
        public void triggerReaction(ReactionData reactionData, GameObject offender)
        {
            if (!enabled) return;

            var currPlayer = offender.GetComponent<PlayerController>();
            // Searched under this controller, not the player root; SingleOrDefault throws if two
            // colliders share a position.
            var reactingPlayers = GetComponentsInChildren<HitCollider>();
            var hitCollider = reactingPlayers.SingleOrDefault(hc => hc.position == reactionData.hitCollider);
            // Falls back to the controller's own position when no collider matches.
            var hitPoint = hitCollider != null ? hitCollider.transform.position : transform.position;

            if (Hit != null)
            {
                Hit(this, new HitEventArgs
                {
                    offender = currPlayer,
                    actionType = reactionData.reactionName,
                    damage = reactionData.damage,
                    knockback = reactionData.knockback,
                    blockBreak = reactionData.blockBreak,
                    hitPoint = hitPoint
                });
            }
            var hitColliders = playerCtrl.GetComponentsInChildren<HitCollider>();
            foreach (var hitCol in hitColliders)
            {
                hitCol.lastOffender = offender;
            }
            playerCtrl.life -= reactionData.damage;
            if (!reactionData.isTriggerReaction)
            {
                if (reactionData.silent || playerCtrl.getDamageSilently || playerCtrl.alwaysUnhittable) return;
            }

            // No trigger exists in this path, so FSM actions reading the trigger get null.
            var eventData = new HitEventData
            {
                reactionName = reactionData.reactionName,
                hitPoint = hitPoint,
                knockback = reactionData.knockback,
                trigger = null,
                offender = offender,
                damage = reactionData.damage
            };

            Fsm.EventData = eventData;

            PlayMakerFSM target;
            if (fsmCtrl != null)
            {
                FsmCtrl fsmController = playerCtrl.GetComponentInChildren<FsmCtrl>();
                target = fsmController.CurrFsm = fsmController.ReactionsFsm;
            }
            else
            {
                // As in the trigger overload, the actions FSM receives the reaction without a reactions FSM.
                target = playerCtrl.reactionsFsm != null ? playerCtrl.reactionsFsm : playerCtrl.actionsFsm;
            }

            var stateName = target.ActiveStateName;
            var currState = target.FsmStates.SingleOrDefault(state => state.Name == stateName);
            var fsmTransitions = currState != null ? currState.Transitions : new FsmTransition[] { };
            var globalTransitions = target.FsmGlobalTransitions;
            var canHandleTransition = fsmTransitions.Union(globalTransitions).Any(trans => trans.FsmEvent.Name == reactionData.reactionName);

            if (debug)
            {
                if (canHandleTransition)
                {
                    var transition = fsmTransitions.Union(globalTransitions).FirstOrDefault(trans => trans.FsmEvent.Name == reactionData.reactionName);
                    Debug.Log("Reaction for " + reactionData.reactionName + " found in state " + transition.ToState);
                }
                else
                {
                    Debug.Log("Reaction for " + reactionData.reactionName + " not found, falling back to default.");
                }
            }
            var eventName = playerCtrl.gameObject.layer != Layers.Projectile ? FsmEvents.REACTION : FsmEvents.JUGGLE_PUSH;
            target.SendEvent(canHandleTransition ? reactionData.reactionName : eventName);
        }
    }
}
