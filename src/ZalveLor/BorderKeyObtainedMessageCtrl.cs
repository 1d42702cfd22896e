/*
 * Plays a PlayableDirector timeline from its start, unlocks an achievement and turns on slow
 * motion with slowMotionData. After the timeline's duration, measured in real time, it turns slow
 * motion off.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Playables;

namespace ZalveLor
{
    public class BorderKeyObtainedMessageCtrl : BaseBehaviour
    {
        public SlowMotionData slowMotionData;

        private PlayableDirector _pd;

        void Awake()
        {
            _pd = GetComponent<PlayableDirector>();
        }

        public void ShowMessage()
        {
            StartCoroutine(DoShowMessage());
        }

        IEnumerator DoShowMessage()
        {

            _pd.time = 0;
            _pd.Play();

            GenericAchievementsManager.UnlockAchievement(GenericAchievementsManager.Achievement.ACH_IGOR_DEFEATED);

            SlowMotionManager.Instance.Enable(slowMotionData);

            // Real time keeps the wait from stretching while slow motion lowers the time scale.
            yield return new WaitForSecondsRealtime((float)_pd.duration);

            SlowMotionManager.Instance.Disable();
        }
    }
}
