/*
 * Waits stopRunningDelay seconds of scaled game time, then logs, sets the dash controller's active
 * flag to isRunning and finishes.
 */
using System.Collections;
using HutongGames.PlayMaker;
using UnityEngine;

namespace ZalveLor
{
    public class IsRunning : PlayerStateAction
    {
        public FsmFloat stopRunningDelay;
        public bool isRunning;

        public override void OnEnter()
        {
            StartCoroutine(SetIsRunning());
        }

        private IEnumerator SetIsRunning()
        {
            // The delay is read when the wait starts.
            yield return new WaitForSeconds(stopRunningDelay.Value);
            Debug.Log("Stop running");
            playerCtrl.DashCtrl.DashActive = isRunning;
            Finish();
        }
    }
}
