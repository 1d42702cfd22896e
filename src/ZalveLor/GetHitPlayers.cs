/*
 * Stores, as an array, the GameObjects of every player hit by one of the owner's child Trigger
 * components. That trigger is either the one named triggerName, found once on entry, or the one
 * with the latest lastHitTime. With everyFrame set, the array is rebuilt each update.
 */
using HutongGames.PlayMaker;
using System.Linq;
using UnityEngine;

namespace ZalveLor
{
    public class GetHitPlayers : PlayerStateAction
    {
        [ArrayEditor(VariableType.GameObject)]
        public FsmArray target;
        public FsmBool specificTrigger;
        public FsmString triggerName;

        public FsmBool everyFrame;

        private Trigger _trigger;

        public override void Reset()
        {
            target = null;
            specificTrigger = true;
            triggerName = null;
            everyFrame = false;
        }

        public override void OnEnter()
        {
            if (specificTrigger.Value)
            {
                // SingleOrDefault gives null when no child has this name and throws if several do.
                _trigger = playerCtrl.GetComponentsInChildren<Trigger>().SingleOrDefault(t => t.name == triggerName.Value);
            }
            var targets = GetTargets();
            this.target.Values = targets;

            if (!everyFrame.Value)
            {
                Finish();
            }
        }

        public override void OnUpdate()
        {
            this.target.Values = GetTargets();
        }

        /// <summary>
        /// Returns null rather than an empty array when the trigger is missing or its lastHitPlayer
        /// is null, even if hitPlayers still holds entries.
        /// </summary>
        GameObject[] GetTargets()
        {
            if (specificTrigger.Value)
            {
                // The named-trigger branch filters destroyed hit players, like the
                // fallback branch.
                return (_trigger != null && _trigger.lastHitPlayer != null) ?
                    _trigger.hitPlayers.Where(hp => hp != null).Select(hp => hp.gameObject).ToArray() :
                    null;
            }

            // The most recently hitting trigger is chosen again on each call.
            var trigger = playerCtrl.GetComponentsInChildren<Trigger>().OrderByDescending(t => t.lastHitTime).FirstOrDefault();

            return trigger != null && trigger.lastHitPlayer != null ?
                   trigger.hitPlayers.Where(hp => hp != null).Select(hp => hp.gameObject).ToArray() :
                   null;
        }
    }
}
