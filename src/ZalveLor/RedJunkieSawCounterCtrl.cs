/*
 * Shows a three-stage counter driven by the global "JunkieEnteredSaw" event. Each event retriggers
 * the animator and reveals the next stage image; the third event also schedules all images to hide
 * four real-time seconds later. OnEnable hides the images and starts listening, and OnDisable
 * stops listening.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ZalveLor
{
    public class RedJunkieSawCounterCtrl : BaseBehaviour
    {
        public Image firstStageImage;
        public Image secondStageImage;
        public Image thirdStageImage;
        
        public string animatorTriggerName;

        private int _currStage = 0;
        private Animator _animator;

        void OnEnable()
        {
            // Fetched on each enable, before the listener that needs it is registered.
            _animator = GetComponent<Animator>();

            HideImages();
            EventsManager.StartListening("JunkieEnteredSaw", IncreaseCurrentStage);
        }

        void OnDisable()
        {
            EventsManager.StopListening("JunkieEnteredSaw", IncreaseCurrentStage);
        }

        public void IncreaseCurrentStage()
        {
            // Call the animation stuff
            _animator.ResetTrigger(animatorTriggerName);
            // SetTrigger comes after ResetTrigger, so a trigger still pending from an earlier
            // event is cleared before a new one is set.
            _animator.SetTrigger(animatorTriggerName);

            // _currStage keeps counting past 2 and is not reset on enable, so a fourth or later
            // event only replays the animator trigger.
            switch (_currStage)
            {
                case 0:
                    firstStageImage.gameObject.SetActive(true);
                    break;
                case 1:
                    secondStageImage.gameObject.SetActive(true);
                    break;
                case 2:
                    thirdStageImage.gameObject.SetActive(true);
                    // Hide the image at the end of the animation
                    StartCoroutine(LateHideImages());
                    break;
                default:
                    break;
            }

            _currStage++;
        }

        private System.Collections.IEnumerator LateHideImages()
        {
            // Real-time wait, so the hide happens on schedule even while timeScale is 0.
            yield return new WaitForSecondsRealtime(4f);
            HideImages();
        }

        private void HideImages()
        {
            firstStageImage.gameObject.SetActive(false);
            secondStageImage.gameObject.SetActive(false);
            thirdStageImage.gameObject.SetActive(false);
        }
    }
}
