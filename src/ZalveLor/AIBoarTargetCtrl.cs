/*
 * Chooses each frame which TargetLock an AI player pursues and announces changes through events.
 * Update takes the first lock from AvailableTargets, compares it with the previous frame's choice,
 * and calls acquireTarget, changeTarget or releaseTarget. Each of these updates lock ownership
 * before raising its event. playerCtrl is found in Start from the parent hierarchy and is used by
 * every later step.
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
    public class AIBoarTargetEventArgs : EventArgs
    {
        public TargetLock prevLock;
        public TargetLock nextLock;
    }

    public class AIBoarTargetCtrl : MonoBehaviour {

        public bool debug = false;

        public PlayerSensor playerSensor;

        public TargetLock currTarget { get; private set; }

        protected PlayerController playerCtrl;

        public List<SensePlayerCondition> conditions;

        public event EventHandler<AIBoarTargetEventArgs> TargetAcquired;
        public event EventHandler<AIBoarTargetEventArgs> TargetChanged;
        public event EventHandler<AIBoarTargetEventArgs> TargetLost;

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
            var prevLock = currTarget;
            // FirstOrDefault runs the lazy query, which sorts all eligible locks, and gives null
            // when none qualify; null means no target.
            currTarget = targets.FirstOrDefault();

            var prevTgtLocked = prevLock != null;
            var nextTgtLocked = currTarget != null;

            // There are four cases. Going from none to a lock acquires it, going to a different
            // lock changes, and going from a lock to none releases it. If the lock is unchanged,
            // or there is none in either frame, nothing happens, so acquire runs once per new lock
            // rather than every frame.
            if (!prevTgtLocked && nextTgtLocked) {
                acquireTarget (currTarget);
            } else if (prevTgtLocked && nextTgtLocked && prevLock != currTarget) {
                changeTarget (prevLock, currTarget);
            } else if (prevTgtLocked && !nextTgtLocked) {
                releaseTarget (prevLock);
            }
        }

        /// <summary>
        /// Keeps the sensed players that pass every SensePlayerCondition and collects their child
        /// locks. Of those, it keeps Front or Back locks that are available and either free or held
        /// by an owner no closer than this player, nearest first.
        /// </summary>
        protected virtual IEnumerable<TargetLock> AvailableTargets () {
            var playerPosition = playerCtrl.transform.position;
            var allAvailableTargets = playerSensor.detectedPlayers
                .Where(player => conditions.All(c => c.Check(playerCtrl, player)))
                .SelectMany(player => player.GetComponentsInChildren<TargetLock>());
            // Short-circuit evaluation means closerThanOwner is only called for locks that are not
            // free.
            var currentTargets = allAvailableTargets
                .Where(l => l.position == TargetLock.Position.Back || l.position == TargetLock.Position.Front)
                .Where(l => l.available)
                .Where(l => l.isFree() || (l.available && closerThanOwner(l)))
                .OrderBy(l => Vector3.Distance(l.transform.position, playerPosition));
            return currentTargets;
        }

        void acquireTarget (TargetLock nextLock) {
            nextLock.acquire (playerCtrl);
            if (TargetAcquired != null) {
                TargetAcquired (this, new AIBoarTargetEventArgs {
                    nextLock = nextLock
                });
            }
            if (debug) Debug.LogFormat ("[AITargetCtrl] - {0} - Acquired {1}.{2} as target.", playerCtrl.name, nextLock.targetPlayer.name, nextLock.name);
        }

        void changeTarget (TargetLock prevLock, TargetLock nextLock) {
            // The old lock is released only if this controller still owns it, so a lock taken over
            // by a closer controller keeps its new owner.
            if (prevLock.ownerPlayer == playerCtrl)
                prevLock.release ();
            nextLock.acquire (playerCtrl);
            if (TargetChanged != null) {
                TargetChanged (this, new AIBoarTargetEventArgs {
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
                TargetLost (this, new AIBoarTargetEventArgs {
                    prevLock = prevLock
                });
            }
            if (debug) Debug.LogFormat ("[AITargetCtrl] - {0} - Lost target {1}.{2}.", playerCtrl.name, prevLock.targetPlayer.name, prevLock.name);
        }

        /// <summary>
        /// Returns true when this player owns the lock or is at most as far from it as the owner,
        /// so ties favour the challenger. For example, both 4 units away gives true, while 5 units
        /// against an owner at 3 gives false.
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
