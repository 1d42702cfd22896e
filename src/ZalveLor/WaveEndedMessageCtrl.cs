/*
 * Plays the wave-ended timeline from its start under slow motion for slowMotionDuration real
 * seconds. The pause menu is blocked through UIManager's flag and stack during that time, and both
 * are released afterwards.
 */
using ZenroNix.UI;
using System.Collections;
using UnityEngine;
using UnityEngine.Playables;

namespace ZalveLor
{
    public class WaveEndedMessageCtrl : BaseBehaviour
    {
        public SlowMotionData slowMotionData;
        public float slowMotionDuration;

        private PlayableDirector _pd;
        private ZenroNix.UI.UIManager _uim;


        void Awake()
        {
            _pd = GetComponent<PlayableDirector>();
            _uim = FindObjectOfType<ZenroNix.UI.UIManager>();
        }

        public void ShowMessage()
        {
            StartCoroutine(DoShowMessage());
        }

        IEnumerator DoShowMessage()
        {
            _pd.time = 0;
            _pd.Play();

            if(_uim != null)
            {
                // Skipped when no UIManager is in the scene; the pushed entry is popped when the
                // message ends.
                _uim.PreventPauseMenuLoading = true;
                _uim.PreventPauseMenuStack.Push(true);
            }
               
            SlowMotionManager.Instance.Disable();
            SlowMotionManager.Instance.Enable(slowMotionData);
            SlowMotionManager.Instance.managedByOtherScript = true;

            // Real-time wait, so slowed game time does not stretch the message.
            yield return new WaitForSecondsRealtime(slowMotionDuration);

            SlowMotionManager.Instance.managedByOtherScript = false;
            SlowMotionManager.Instance.Disable();

            if (_uim != null)
            {
                _uim.PreventPauseMenuLoading = false;
                if (_uim.PreventPauseMenuStack.Count > 0)
                    _uim.PreventPauseMenuStack.Pop();
            }

        }
    }
}
