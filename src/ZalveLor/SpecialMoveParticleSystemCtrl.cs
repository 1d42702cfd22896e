/*
 * Deactivates its own object timeToDisable seconds of scaled game time after every enable;
 * deactivation stops the coroutine, so each re-enable restarts the countdown.
 */
using System.Collections;
using UnityEngine;

namespace ZalveLor
{
    public class SpecialMoveParticleSystemCtrl : BaseBehaviour
    {
        public float timeToDisable;
        

        void OnEnable()
        {
            StartCoroutine(LateDisable());
        }

        IEnumerator LateDisable()
        {
            yield return new WaitForSeconds(timeToDisable);
            gameObject.SetActive(false);
        }
    }
}
