/*
 * On entering the state, finds the scene's SlowMotionManager and calls Disable on it.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace ZalveLor
{
    public class SlowMotionDisable : PlayerStateAction
    {
        private TimeManager _tm;
        private SlowMotionManager _smm;

        public override void OnEnter()
        {
            Init();
            StopSlowMotion();
        }

        private void Init()
        {
            _tm = Object.FindObjectOfType<TimeManager>();
            // The lookup runs on every entry and yields null when no active SlowMotionManager
            // exists.
            _smm = Object.FindObjectOfType<SlowMotionManager>();
        }

        private void StopSlowMotion()
        {
            _smm.Disable();
        }
    }
}
