/*
 * After delay seconds, starts loading nextLevel's scene in the background with activation held
 * back, and shows the progress as a percentage. If a PlayableDirector is set, the scene activates
 * when it finishes. Otherwise it activates on a key press or immediately when autoTransition is
 * set. Start begins the preload, and OnEnable hides the proceed UI and the progress text first.
 */
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using TMPro;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.SceneManagement;

namespace ZalveLor
{
    public class TransitionSceneManager : BaseBehaviour {
        public Level nextLevel;
        public GameObject proceedUi;
        public TextMeshProUGUI progressText;

        public bool autoTransition;
        public float delay;

        [Header("Wait For")]
        public PlayableDirector waitForPlayable;

        bool _acceptContinueInput;

        /// <summary>
        /// Reset runs when the component is added or reset in the editor, giving a one-second
        /// default delay.
        /// </summary>
        void Reset() {
            delay = 1.0f;
        }

        void OnEnable() {
            if (proceedUi != null)
                proceedUi.SetActive(false);
            if (progressText != null)
                progressText.gameObject.SetActive(false);
        }

        void Start() {
            PreloadNextLevel();
        }

        public void PreloadNextLevel() {
            StartCoroutine(DoPreload());
        }

        IEnumerator DoPreload() {
            Application.backgroundLoadingPriority = ThreadPriority.Low;

            yield return new WaitForSeconds(delay);

            AsyncOperation op = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(nextLevel.sceneName);
            // With activation held back, Unity stops progress at 0.9. That is why the check below
            // uses that value.
            op.allowSceneActivation = false;

            if (progressText != null)
                progressText.gameObject.SetActive(true);

            while (!op.isDone) {
                if (progressText != null)
                    progressText.text = op.progress.ToString("P", new CultureInfo("en-US"));

                if (op.progress >= 0.9f) {
                    if (waitForPlayable != null) {
                        // The playable path leaves this loop. Activation then waits only for the
                        // director to reach its duration, with no key press needed.
                        StartCoroutine(WaitForPlayable(op));
                        break;
                    }

                    // Started again on every frame spent waiting, so several timers can run.
                    // Whichever finishes first sets the flag after 0.2 real seconds.
                    StartCoroutine(AcceptContinueInput());

                    if (progressText != null)
                        progressText.gameObject.SetActive(false);
                    if (proceedUi != null)
                        proceedUi.SetActive(true);

                    // anyKey is polled each frame, so a key must be down after the 0.2-second
                    // window. The loop then keeps yielding until activation completes.
                    if ((Input.anyKey && _acceptContinueInput) || autoTransition) {
                        if (proceedUi != null)
                            proceedUi.SetActive(false);

                        // Start scene
                        op.allowSceneActivation = true;
                    }
                }

                yield return null;
            }
        }

        IEnumerator WaitForPlayable(AsyncOperation loadingOperation) {
            yield return new WaitUntil(() => waitForPlayable.time >= waitForPlayable.duration);
            loadingOperation.allowSceneActivation = true;
        }

        IEnumerator AcceptContinueInput() {
            yield return new WaitForSecondsRealtime(0.2f);
            _acceptContinueInput = true;
        }
    }
}
