/*
 * Unlocks the chosen achievement every time this component is enabled. If triggerDelay is below
 * 0.001 it unlocks at once; otherwise a coroutine waits triggerDelay seconds of scaled time first,
 * and each enable starts its own wait.
 */
using System.Collections;
using UnityEngine;


namespace ZalveLor
{

    public class OnEnableAchievementUnlock : BaseBehaviour
    {
        public GenericAchievementsManager.Achievement achievement;
        public float triggerDelay;

        void OnEnable()
        {
            if (triggerDelay < 0.001f)
            {
                GenericAchievementsManager.UnlockAchievement(achievement);
            }
            else
            {
                StartCoroutine(TriggerDelayedEvent());
            }
        }

        IEnumerator TriggerDelayedEvent()
        {
            yield return new WaitForSeconds(triggerDelay);
            GenericAchievementsManager.UnlockAchievement(achievement);

        }
    }
}
