/*
 * Turns hits on a player into events for its reactions FSM. Start finds the PlayMakerFSM named
 * reactionsFsmName on the PlayerController, and OnEnable subscribes onHit to each HitController
 * under the player. onHit subtracts damage from life, stores the hit details as FSM event data,
 * then sends the hit's actionType as the event if the active state or a global transition handles
 * it, and a generic or airborne fallback otherwise. A player on the Player layer that dies from
 * this hit also gets DEATH.
 */
using System.Collections.Generic;
using System.Linq;
using HutongGames.PlayMaker;
using UnityEngine;

namespace ZalveLor
{
    /* Handle the hit of enemyes or traps
     */
    public class PlayerReactionCtrl : MonoBehaviour
    {
        public bool debug;
        private PlayerController playerCtrl;
        private List<HitController> hitCtrls;
        private PlayMakerFSM reactionsFsm;

        public string reactionsFsmName = "Reactions";

        private void Start()
        {
            playerCtrl = GetComponentInParent<PlayerController>();
            var fsms = playerCtrl.GetComponents<PlayMakerFSM>();
            // SingleOrDefault throws if two FSMs share that name and yields null if none has it.
            reactionsFsm = fsms.SingleOrDefault(fsm => fsm.FsmName == reactionsFsmName);
        }

        private void OnEnable()
        {
            // On first activation OnEnable runs before Start, so the PlayerController is fetched
            // here as well.
            if (playerCtrl == null) playerCtrl = GetComponentInParent<PlayerController>();
            hitCtrls = playerCtrl.GetComponentsInChildren<HitController>().ToList();
            foreach (var hitCtrl in hitCtrls)
            {
                hitCtrl.Hit += onHit;
            }
        }

        private void OnDisable()
        {
            // The list is fetched again rather than reused; removing a handler that was never
            // added is a no-op for a C# event.
            hitCtrls = playerCtrl.GetComponentsInChildren<HitController>().ToList();
            foreach (var hitCtrl in hitCtrls)
            {
                hitCtrl.Hit -= onHit;
            }
        }

        private void onHit(object sender, HitEventArgs args)
        {
            // Captured before life drops so DEATH is sent only when this hit is the one that turns
            // dead true, not on later hits to a dead player.
            bool wasDeadBeforeHit = playerCtrl.dead;

            playerCtrl.life -= args.damage;

            var reactionName = args.actionType;

            HitEventData hitData = new HitEventData
            {
                reactionName = reactionName,
                hitPoint = args.hitPoint,
                knockback = args.knockback,
                offender = args.offender.gameObject
            };

            // Set before SendEvent so actions that read event data during the transition see this
            // hit.
            Fsm.EventData = hitData;

            // specific reaction exists?
            var fsm = reactionsFsm;
            var state = fsm.FsmStates.Single(s => s.Name == fsm.ActiveStateName);
            var stateTransitions = state != null ? state.Transitions : new FsmTransition[] { };
            var globalTransitions = fsm.FsmGlobalTransitions;
            // Only whether any event name in the merged state and global transitions matches
            // reactionName matters here.
            var transitions = stateTransitions.Union(globalTransitions);
            var foundReaction = transitions.Any(trans => trans.FsmEvent.Name == reactionName);

            if (debug)
            {
                var foundTransition = transitions.FirstOrDefault(trans => trans.FsmEvent.Name == reactionName);
                if (foundReaction && foundTransition != null)
                {
                    Debug.Log("Reaction for " + reactionName + " found in state " + foundTransition.ToState);
                }
                else
                {
                    Debug.Log("Reaction for " + reactionName + " not found, falling back to default.");
                }

            }

            // Objects on the Projectile layer fall back to AIRBORNE_REACTION; all others fall back
            // to REACTION.
            var fallbackReactionName = playerCtrl.gameObject.layer == Layers.Projectile
                ? FsmEvents.AIRBORNE_REACTION
                : FsmEvents.REACTION;
            fsm.SendEvent(foundReaction ? reactionName : fallbackReactionName);

            if (!wasDeadBeforeHit && playerCtrl.dead && playerCtrl.gameObject.layer == Layers.Player)
            {
                playerCtrl.reactionsFsm.SendEvent(FsmEvents.DEATH);
            }
        }
    }
}
