/*
 * Tracks which PlayerController objects are inside this trigger collider and raises PlayerFound
 * when one enters and PlayerLost when it leaves or dies. Exits come from OnTriggerExit or the
 * public aborted callbacks, all through CheckExit; deaths arrive through a Death subscription made
 * on entry and dropped on exit or death. The detectedPlayers set guards each path, so a player is
 * reported found once per stay and lost once. PlayerFound subscriptions made by PlayMaker actions
 * are also recorded in the static Listeners list.
 */
using ZalveLor.Sensors;
using HutongGames.PlayMaker;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ZalveLor.Sensors
{
    [RequireComponent(typeof(UnityEngine.Collider))]
    public class PlayerSensor : MonoBehaviour, ISenseDestroyable
    {
        /// <summary>
        /// Shared by every sensor: each PlayerFound subscription whose handler belongs to an
        /// FsmStateAction adds that action, and each removal takes one entry out, so subscribing
        /// twice leaves two entries.
        /// </summary>
        public static readonly List<FsmStateAction> Listeners = new List<FsmStateAction>();

        public bool debug = false;

        public bool excludeOwnerIfPlayer = false;

        /// <summary>
        /// Backing delegate for PlayerFound; OnTriggerEnter invokes it directly.
        /// </summary>
        public event EventHandler<PlayerSensorEventArgs> _PlayerFound;
        public event EventHandler<PlayerSensorEventArgs> PlayerLost;
        public event EventHandler<PlayerSensorEventArgs> PlayerRemoved;

        /// <summary>
        /// Custom accessors forward to _PlayerFound while keeping Listeners in step with PlayMaker
        /// action subscribers.
        /// </summary>
        public event EventHandler<PlayerSensorEventArgs> PlayerFound
        {
            add
            {
                this._PlayerFound += value;
                var stackTrace = new System.Diagnostics.StackTrace();
                var callerType = stackTrace.GetFrame(1).GetMethod().DeclaringType;

                var action = value.Target as FsmStateAction;
                if (action != null)
                    Listeners.Add(action);
            }
            remove
            {
                this._PlayerFound -= value;
                var stackTrace = new System.Diagnostics.StackTrace();
                var callerType = stackTrace.GetFrame(1).GetMethod().DeclaringType;
                var action = value.Target as FsmStateAction;
                if (action != null)
                    Listeners.Remove(action);
            }
        }

        private UnityEngine.Collider _c;

        /// <summary>
        /// A player already in the set is skipped on enter, so a repeated enter raises no second
        /// PlayerFound.
        /// </summary>
        private HashSet<PlayerController> _detectedPlayers = new HashSet<PlayerController>();

        public HashSet<PlayerController> detectedPlayers { get { return _detectedPlayers; } }

        void OnTriggerEnter(UnityEngine.Collider other)
        {
            if (debug)
                Logger.Log(Channel.Input, Priority.Low, "Player enter sensor");

            var p = other.GetComponent<PlayerController>();
            // Dead players are ignored unless their character is Environment or Slime, which are
            // sensed even when dead.
            if (p != null && (p.dead && !(p.character == PlayerController.Character.Environment || p.character == PlayerController.Character.Slime)))
                return;

            if (p != null && !detectedPlayers.Contains(p))
            {
                // With excludeOwnerIfPlayer set, the PlayerController this sensor sits under is
                // never added, so it does not sense its own owner.
                if (excludeOwnerIfPlayer)
                {
                    var owner = GetComponentInParent<PlayerController>();
                    if (p == owner)
                        return;
                }

                // Added before PlayerFound is raised, so handlers already see the player in
                // detectedPlayers.
                detectedPlayers.Add(p);

                var eventHandler = _PlayerFound;

                if (eventHandler != null)
                    eventHandler.Invoke(this, new PlayerSensorEventArgs { player = p });

                // This subscription is removed in CheckExit or on death.
                p.Death += onPlayerDeath;

                if (debug)
                {
                    var pc = GetComponentInParent<PlayerController>();
                    var pObject = pc != null ? pc.name : this.name;
                    Debug.Log(string.Format("{0} - PlayerSensor - Sensed player {1}", pObject, p.name));
                }
            }
        }

        void OnTriggerExit(UnityEngine.Collider other)
        {
            CheckExit(other);
        }

        /// <summary>
        /// Public entry points that end a contact without an OnTriggerExit; both share CheckExit
        /// and its set check.
        /// </summary>
        public void OnCollisionAborted(UnityEngine.Collider other)
        {
            if (debug)
                Debug.LogFormat("{0} - OnCollisionAborted", this.GetType().Name);

            CheckExit(other);
        }

        public void OnTriggerAborted(UnityEngine.Collider other)
        {
            if (debug)
                Debug.LogFormat("{0} - OnTriggerAborted", this.GetType().Name);

            CheckExit(other);
        }

        /// <summary>
        /// Only a player still in the set is handled, so a second exit, or an exit after
        /// onPlayerDeath removed it, does nothing; here the player leaves the set before PlayerLost
        /// fires.
        /// </summary>
        private void CheckExit(UnityEngine.Collider other)
        {
            if (debug)
                Logger.Log(Channel.Input, Priority.Low, "Player exit sensor");

            PlayerController player = other.GetComponent<PlayerController>();
            if (player != null && detectedPlayers.Contains(player))
            {
                detectedPlayers.Remove(player);

                var expression = PlayerLost;
                if (expression != null)
                    expression.Invoke(this, new PlayerSensorEventArgs { player = player });

                player.Death -= onPlayerDeath;

                if (debug)
                {
                    var pc = GetComponentInParent<PlayerController>();
                    var pObject = pc != null ? pc.name : this.name;
                    Debug.Log(string.Format("{0} - PlayerSensor - Lost player {1}", pObject, player.name));
                }
            }
        }

        /// <summary>
        /// PlayerLost fires before the dead player leaves the set, and the Death subscription ends
        /// with it.
        /// </summary>
        private void onPlayerDeath(PlayerController player)
        {
            player.Death -= onPlayerDeath;
            var expression = PlayerLost;

            if (expression != null)
                expression.Invoke(this, new PlayerSensorEventArgs { player = player });

            detectedPlayers.Remove(player);

            if (debug)
            {
                var pc = GetComponentInParent<PlayerController>();
                var pObject = pc != null ? pc.name : this.name;
                Debug.Log(string.Format("{0} - PlayerSensor - Lost dead player {1}", pObject, player.name));
            }
        }
    }
}
