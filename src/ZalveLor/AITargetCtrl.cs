/*
 * Chooses each frame the nearest eligible TargetLock for an AI player and reports changes through
 * TargetAcquired, TargetChanged and TargetLost. Update takes the first lock from AvailableTargets
 * into bestTarget and compares it with the previous one to pick acquireTarget, changeTarget or
 * releaseTarget. These change lock ownership first and then raise their event. nonAggressive
 * decides whether locks held by other players can be taken. playerCtrl comes from the parent
 * hierarchy in Start and is used by every step.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ZalveLor.Conditions;
using UnityEngine;
using ZalveLor.Sensors;


namespace ZalveLor
{
    public class AITargetEventArgs : EventArgs
    {
        public TargetLock prevLock;
        public TargetLock nextLock;
    }

    public class AITargetCtrl : MonoBehaviour {

        public bool debug = false;

        public PlayerSensor playerSensor;

        /// <summary>
        /// Backed by _daicazzo. Update never sets it; the per-frame choice is kept in bestTarget.
        /// </summary>
        public TargetLock currTarget {
            get { return _daicazzo; }
            set { _daicazzo = value; }
        }

        /// <summary>
        /// The nearest eligible lock from the last Update, or null. Only Update assigns it.
        /// </summary>
        public TargetLock bestTarget { get; private set; }

        protected PlayerController playerCtrl;

        public List<SensePlayerCondition> conditions;

        /// <summary>
        /// When true, a lock held by another player is eligible only if this player is at least as
        /// close to it. When false, ownership is ignored.
        /// </summary>
        public bool nonAggressive = false;
        
        public event EventHandler<AITargetEventArgs> TargetAcquired;
        public event EventHandler<AITargetEventArgs> TargetChanged;
        public event EventHandler<AITargetEventArgs> TargetLost;
        private TargetLock _daicazzo;

        // Use this for initialization
        void Reset () {
            playerSensor = GetComponentInChildren<PlayerSensor> ();
        }

        // Use this for initialization
        void Start () {
            playerCtrl = GetComponentInParent<PlayerController> ();
            
        }

        // Update is called once per frame
        void Update () {
            var targets = AvailableTargets ();
            var prevLock = bestTarget;
            // FirstOrDefault runs the deferred filtering and sorting and gives null when nothing
            // qualifies.
            bestTarget = targets.FirstOrDefault();

            var prevTgtLocked = prevLock != null;
            var nextTgtLocked = bestTarget != null;

            // Going from none to a lock acquires it, going to a different lock changes, and going
            // from a lock to none releases it. If the lock is unchanged, nothing is called, so
            // acquire happens once per new lock.
            if (!prevTgtLocked && nextTgtLocked) {
                acquireTarget (bestTarget);
            } else if (prevTgtLocked && nextTgtLocked && prevLock != bestTarget) {
                changeTarget (prevLock, bestTarget);
            } else if (prevTgtLocked && !nextTgtLocked) {
                releaseTarget (prevLock);
            }
        }

        public virtual IEnumerable<TargetLock> AvailableTargets () {
            var playerPosition = playerCtrl.transform.position;
            // Null players and null conditions are skipped. ToList gathers the child locks once,
            // so either branch filters the same snapshot.
            var allAvailableTargets = playerSensor.detectedPlayers
                .Where(p => p != null)
                .Where(player => conditions.Where(c => c != null)
                .All(c => c.Check(playerCtrl, player)))
                .SelectMany(player => player.GetComponentsInChildren<TargetLock>()).ToList();
            
            if (nonAggressive) {
                // Short-circuit evaluation means closerThanOwner only runs for locks that are not
                // free. For example, with this player 3 units away and the owner 5, the lock stays
                // eligible.
                var currentTargets = allAvailableTargets
                    .Where(l => l.position == TargetLock.Position.Back || l.position == TargetLock.Position.Front)
                    .Where(l => l.available)
                    .Where(l => l.isFree() || (l.available && closerThanOwner(l)))
                    .OrderBy(l => Vector3.Distance(l.transform.position, playerPosition));
                return currentTargets;
            }
            else {
                // This branch has no ownership filter, so the nearest available Front or Back lock
                // is chosen even if another player holds it.
                var currentTargets = allAvailableTargets
                        .Where(l => l.position == TargetLock.Position.Back || l.position == TargetLock.Position.Front)
                        .Where(l => l.available)
                        .OrderBy(l => Vector3.Distance(l.transform.position, playerPosition));
                return currentTargets;
            }

            
        }

        void acquireTarget (TargetLock nextLock) {
            nextLock.acquire (playerCtrl);
            if (TargetAcquired != null) {
                TargetAcquired (this, new AITargetEventArgs {
                    nextLock = nextLock
                });
            }
            if (debug) Debug.LogFormat ("[AITargetCtrl] - {0} - Acquired {1}.{2} as target.", playerCtrl.name, nextLock.targetPlayer.name, nextLock.name);
        }

        void changeTarget (TargetLock prevLock, TargetLock nextLock) {
            // The old lock is released only if this controller still owns it, so a lock taken by
            // another controller is not freed.
            if (prevLock.ownerPlayer == playerCtrl)
                prevLock.release ();
            nextLock.acquire (playerCtrl);
            if (TargetChanged != null) {
                TargetChanged (this, new AITargetEventArgs {
                    prevLock = prevLock,
                    nextLock = nextLock
                });
            }
            if (debug) Debug.LogFormat ("[AITargetCtrl] - {0} - Changed target from {1}.{2} to {3}.{4}.", playerCtrl.name, prevLock.targetPlayer.name, prevLock.name, nextLock.targetPlayer.name, nextLock.name);
        }

        void releaseTarget (TargetLock prevLock) {
            if (prevLock.ownerPlayer == playerCtrl)
                prevLock.release ();
            if (TargetLost != null) {
                TargetLost (this, new AITargetEventArgs {
                    prevLock = prevLock
                });
            }
            // The catch covers a NullReferenceException from building the message, such as a lock
            // without a targetPlayer, so logging cannot abort releaseTarget.
            if (debug) {
                try {
                    Debug.LogFormat("[AITargetCtrl] - {0} - Lost target {1}.{2}.", playerCtrl.name, prevLock.targetPlayer.name, prevLock.name);
                }
                catch(System.NullReferenceException e) {
                    Debug.LogFormat("[AITargetCtrl] - Could not print debug stuff because of NullReferenceException: {0}",e.Message);
                }
            }
        }

        /// <summary>
        /// Ties favour this player: both 4 units away gives true, while 5 units against an owner at
        /// 3 gives false.
        /// </summary>
        protected bool closerThanOwner (TargetLock targetLock) {
            if (playerCtrl == targetLock.ownerPlayer)
                return true;
            var distanceToTarget = Vector3.Distance (playerCtrl.transform.position, targetLock.transform.position);
            var prevDistanceToTarget = Vector3.Distance (targetLock.ownerPlayer.transform.position, targetLock.transform.position);
            return distanceToTarget <= prevDistanceToTarget;
        }
    }
}
