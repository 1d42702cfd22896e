/*
 * Tracks which PlayerController objects are inside a trigger and raises PlayerFound and PlayerLost
 * as that set changes. Enter and stay both try to add a player, so a player already inside when
 * the collider appears is still picked up, and the set stops the same player being reported twice.
 * Each added player gets a Death handler, which is removed on exit or on death; death also removes
 * the player and raises PlayerLost. Dead players are added only when their character is
 * Environment.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ZalveLor
{
    /// <summary>
    /// Carries the player that was just added to, or removed from, the detected set.
    /// </summary>
    public class OffenderSensorEventArgs : EventArgs
    {
        public PlayerController player;
    }

    [RequireComponent(typeof(Collider))]
    public class OffenderSensor : MonoBehaviour
    {
        public event EventHandler<OffenderSensorEventArgs> PlayerFound;
        public event EventHandler<OffenderSensorEventArgs> PlayerLost;

        public bool debug;

        /// <summary>
        /// Players currently inside and subscribed to. The getter returns this same set, so changes
        /// made through it affect tracking directly.
        /// </summary>
        private HashSet<PlayerController> _detectedPlayers = new HashSet<PlayerController>();
        public HashSet<PlayerController> detectedPlayers
        {
            get { return _detectedPlayers; }
        }

        /// <summary>
        /// Same admission logic as OnTriggerEnter, retried every physics step. This way a dead
        /// player who was rejected at entry is added once no longer dead, provided it is still
        /// inside.
        /// </summary>
        private void OnTriggerStay(Collider other)
        {
            // The component is looked up on the collider's own GameObject, so a child collider
            // without its own PlayerController is ignored.
            PlayerController player = other.GetComponent<PlayerController>();
            if (player != null)
            {
                // Environment entries are admitted even when they are marked dead.
                bool isEnvironment = player.character == PlayerController.Character.Environment;
                // The Contains check limits each player to one addition, so PlayerFound and the
                // Death subscription happen once until the player leaves or dies.
                if (!detectedPlayers.Contains(player) && (!player.dead || isEnvironment))
                {
                    // The player is added before PlayerFound is raised, so handlers already see it
                    // in detectedPlayers.
                    detectedPlayers.Add(player);
                    if (PlayerFound != null)
                    {
                        PlayerFound(this, new OffenderSensorEventArgs
                        {
                            player = player
                        });
                        // This log runs whenever there are subscribers, whatever the debug
                        // setting.
                        Debug.Log("Player offender found player on stay");
                    }

                    // Removed again in OnTriggerExit or onPlayerDeath, which keeps one handler
                    // from this sensor per player in the set.
                    player.Death += onPlayerDeath;
                    if (debug)
                    {
                        // The log names the parent PlayerController if there is one, otherwise
                        // this object.
                        PlayerController pc = GetComponentInParent<PlayerController>();
                        string id = pc != null ? pc.name : name;
                        Debug.Log(string.Format("{0} - PlayerSensor - Sensed player {1}", id, player.name));
                    }
                }
            }
        }

        /// <summary>
        /// Mirrors OnTriggerStay apart from the log text, so any change to the admission rule must
        /// be made in both.
        /// </summary>
        private void OnTriggerEnter(Collider other)
        {
            PlayerController player = other.GetComponent<PlayerController>();
            if (player != null)
            {
                bool isEnvironment = player.character == PlayerController.Character.Environment;

                if (!detectedPlayers.Contains(player) && (!player.dead || isEnvironment))
                {
                    detectedPlayers.Add(player);
                    if (PlayerFound != null)
                    {
                        PlayerFound(this, new OffenderSensorEventArgs
                        {
                            player = player
                        });
                        Debug.Log("Player offender found player on enter");
                    }

                    player.Death += onPlayerDeath;
                    if (debug)
                    {
                        PlayerController pc = GetComponentInParent<PlayerController>();
                        string id = pc != null ? pc.name : name;
                        Debug.Log(string.Format("{0} - PlayerSensor - Sensed player {1}", id, player.name));
                    }
                }
            }
        }

        private void OnTriggerExit(Collider other)
        {
            PlayerController player = other.GetComponent<PlayerController>();
            if (player != null)
            {
                // Only players still in the set raise PlayerLost, so a player already removed by
                // death gets no second event.
                if (detectedPlayers.Contains(player))
                {
                    detectedPlayers.Remove(player);
                    if (PlayerLost != null)
                    {
                        PlayerLost(this, new OffenderSensorEventArgs
                        {
                            player = player
                        });
                    }

                    player.Death -= onPlayerDeath;
                    if (debug)
                    {
                        PlayerController pc = GetComponentInParent<PlayerController>();
                        string id = pc != null ? pc.name : name;
                        Debug.Log(string.Format("{0} - PlayerSensor - Lost player {1}", id, player.name));
                    }
                }
            }
        }

        /// <summary>
        /// A death removes the player, raises PlayerLost and drops the Death handler, so the set
        /// and the handlers stay matched.
        /// </summary>
        private void onPlayerDeath(PlayerController player)
        {
            detectedPlayers.Remove(player);
            player.Death -= onPlayerDeath;
            // Raised after removal, so handlers reading detectedPlayers no longer see the dead
            // player.
            if (PlayerLost != null)
            {
                PlayerLost(this, new OffenderSensorEventArgs
                {
                    player = player
                });
            }

            if (debug)
            {
                PlayerController pc = GetComponentInParent<PlayerController>();
                string id = pc != null ? pc.name : name;
                Debug.Log(string.Format("{0} - PlayerSensor - Lost dead player {1}", id, player.name));
            }
        }
    }
}
