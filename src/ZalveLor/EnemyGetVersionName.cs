/*
 * Reads the version name from the EnemyCtrl found under the player and optionally stores it. It
 * then compares the name with compareWith, sends eventIfEquals or eventIfDifferent, and finishes
 * in one step.
 */
using System.Linq;
using ZalveLor.CharacterSpecific;
using HutongGames.PlayMaker;
using UnityEngine;

namespace ZalveLor
{

    public class EnemyGetVersionName : PlayerStateAction
    {
        public FsmString compareWith;
        public FsmBool stringContains;
        public FsmEvent eventIfEquals;
        public FsmEvent eventIfDifferent;
        public FsmString storeVersion;

        EnemyCtrl _ec;

        public override void OnEnter()
        {
            _ec = playerCtrl.GetComponentInChildren<EnemyCtrl>();
            // With no controller or no version, the error is logged and the action finishes
            // without sending either event.
            if (_ec == null)
            {
                Debug.LogError(LogTag + "missing enemy controller on " + playerCtrl.name);
                Finish();
                return;
            }
            if (_ec.version == null)
            {
                Debug.LogError(LogTag + "missing version on enemy controller on " + playerCtrl.name);
                Finish();
                return;
            }
            // A None storeVersion skips storing, but the comparison still runs.
            if (!storeVersion.IsNone)
            {
                storeVersion.Value = _ec.version.versionName;
            }
            // True stringContains means a case-insensitive substring match; false means exact,
            // case-sensitive equality.
            var comparison = !stringContains.Value ? _ec.version.versionName == compareWith.Value : _ec.version.versionName.ToLower().Contains(compareWith.Value.ToLower());
            // Example: a version named Angry and compareWith ang match only when stringContains is
            // true.
            Fsm.Event(comparison ? eventIfEquals : eventIfDifferent);
            Finish();
        }
    }

}
