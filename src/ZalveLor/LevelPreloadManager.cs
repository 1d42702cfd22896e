/*
 * Plays a timeline while loading the target scene in the background, and activates that scene only
 * after the timeline's duration has passed. Two coroutines started in Awake coordinate through
 * _canSwitch.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.SceneManagement;


namespace ZalveLor {
    public class LevelPreloadManager : BaseBehaviour {
        public Level targetLevel;
        public PlayableDirector directorToWaitFor;
        private bool _canSwitch;

		void Awake() {
            directorToWaitFor.Play ();
            StartCoroutine (WaitForPlayable ());
            StartCoroutine (PreloadLevel ());
		}

        private IEnumerator WaitForPlayable() {
            _canSwitch = false;
            yield return new WaitForSeconds ((float)directorToWaitFor.duration);
            _canSwitch = true;
        }

		private IEnumerator PreloadLevel() {
			AsyncOperation op = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync (targetLevel.sceneName);
            op.allowSceneActivation = false;
			while (!op.isDone) {
				// With activation held back, Unity's load progress stops at 0.9, so that value
				// marks a loaded scene waiting for activation.
				if (op.progress >= 0.9F && _canSwitch) {
					op.allowSceneActivation = true;
				}
				yield return new WaitForEndOfFrame ();
			}
		}
    }
}
