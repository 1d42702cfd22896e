/*
 * Fills targets with the GameObjects of the players hit by one of the owner's child Trigger
 * components. That trigger is either the one named triggerName or the one with the latest
 * lastHitTime. With everyFrame set, the array is refreshed each update.
 */
using HutongGames.PlayMaker;
using System.Linq;
using UnityEngine;

namespace ZalveLor
{
    public class GetLastHitPlayers : PlayerStateAction
    {

        [ArrayEditor(VariableType.GameObject)]
        public FsmArray targets;
        public FsmBool specificTrigger;
        public FsmString triggerName;

        public FsmBool everyFrame;

        private Trigger _trigger;

        public override void Reset()
        {
            targets = null;
            specificTrigger = true;
            triggerName = null;
            everyFrame = false;
        }

        public override void OnEnter()
        {
            if (specificTrigger.Value)
            {
                // Looked up once on entry; SingleOrDefault throws if two children share the name.
                _trigger = playerCtrl.GetComponentsInChildren<Trigger>().SingleOrDefault(t => t.name == triggerName.Value);
            }
            this.targets.Values = GetTargets();

            if (!everyFrame.Value)
            {
                Finish();
            }
        }

        public override void OnUpdate()
        {
            this.targets.Values = GetTargets();
        }

        /// <summary>
        /// Never returns null: a missing trigger or a null or empty hit list yields an empty array.
        /// The hit list is read even when no last hit player is set.
        /// </summary>
        GameObject[] GetTargets()
        {
            if (specificTrigger.Value)
            {
                if (_trigger == null)
                {
                    Debug.Log("GetLastHitPlayer - trigger is null");
                }
                // The Count check only skips the LINQ pass, since an empty list would give an
                // empty array anyway.
                return (_trigger == null || _trigger.hitPlayers == null || _trigger.hitPlayers.Count == 0) ?
                    new GameObject[] { } :
                    _trigger.hitPlayers.Where(p => p != null).Select(p => p.gameObject).ToArray();
            }

            // Chosen again on each call from all child triggers by lastHitTime.
            var trigger = playerCtrl.GetComponentsInChildren<Trigger>().OrderByDescending(t => t.lastHitTime).FirstOrDefault();

            // Destroyed hit players are filtered out in this branch as well.
            return (trigger == null || trigger.hitPlayers == null) ?
                new GameObject[] { } :
                trigger.hitPlayers.Where(p => p != null).Select(p => p.gameObject).ToArray();
        }
    }
}
