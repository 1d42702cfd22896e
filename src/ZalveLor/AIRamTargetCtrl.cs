/*
 * Extends AITargetCtrl so that Charge locks count as targets as well as Front and Back ones. Null
 * players are skipped, every condition must pass, and a held lock qualifies only if this player is
 * no farther from it than its owner, whatever nonAggressive says. Results are ordered nearest
 * first.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ZalveLor.Sensors;
using UnityEngine;

namespace ZalveLor{
    public class AIRamTargetCtrl: AITargetCtrl {
        public override IEnumerable<TargetLock> AvailableTargets () {
            var playerPosition = playerCtrl.transform.position;
            var allAvailableTargets = playerSensor.detectedPlayers
                .Where(p => p != null)
                .Where(player => conditions.All(c => c.Check(playerCtrl, player)))
                .SelectMany(player => player.GetComponentsInChildren<TargetLock>());
            var currentTargets = allAvailableTargets
                .Where(l => l.position == TargetLock.Position.Back || l.position == TargetLock.Position.Front || l.position == TargetLock.Position.Charge)
                .Where(l => l.available)
                .Where(l => l.isFree() || (l.available && closerThanOwner(l)))
                .OrderBy(l => Vector3.Distance(l.transform.position, playerPosition));
            return currentTargets;
        }
    }
}
