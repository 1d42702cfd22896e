/*
 * Boots the game. It shows a loading label and starts async loads of the first level and of the UI
 * and main scenes, with activation held back. It then waits for the level load to reach the held
 * state and lets the three scenes activate one frame apart. The level is loaded in single mode,
 * replacing the scenes loaded at that moment, while the UI and main scenes load additively.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace ZalveLor {
	public class GameStartManager : Singleton<GameStartManager> {

		const string MainSceneName = "MainScene";
		const string UISceneName = "UI_Game";

		public static GameStartManager Instance {
			get => (GameStartManager)mInstance;
			private set => mInstance = value;
		}

		public Level firstLevel;
		public TextMeshProUGUI logText;

		// Private
		List<AsyncOperation> _operations = new List<AsyncOperation>();

		void Start() {
			Application.backgroundLoadingPriority = ThreadPriority.Low;
			logText.gameObject.SetActive( false );
			LoadFirstLevel();
		}

		void LoadFirstLevel() {
			StartCoroutine( DoLoad() );
		}

		IEnumerator DoLoad() {
			logText.text = "PRELOADING...";
			logText.gameObject.SetActive( true );

			// Lets the PRELOADING label render before the loads start.
			yield return new WaitForEndOfFrame();

			var levelOp = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync( firstLevel.sceneName );
			levelOp.allowSceneActivation = false;

			var uiOp = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync( UISceneName, LoadSceneMode.Additive );
			uiOp.allowSceneActivation = false;

			var mainOp = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync( MainSceneName, LoadSceneMode.Additive );
			mainOp.allowSceneActivation = false;

			_operations.Add( levelOp );
			_operations.Add( uiOp );
			_operations.Add( mainOp );

			logText.text = "LOADING...";

			for( int i = 0 ; i < _operations.Count ; i++ ) {
				var o = _operations[i];
				while( !o.isDone ) {
					logText.text = "LOADING SCENE " + i + " (" + levelOp.progress * 100.0f + "%)";

					Debug.Log( LogTag + "Progress: " + levelOp.progress );

					// Unity holds a load at 0.9 progress while allowSceneActivation is false, so
					// this is where waiting stops; a progress of 0.45 shows as 45%.
					if( levelOp.progress >= 0.9f ) break;

					yield return new WaitForEndOfFrame();
				}
			}

			mainOp.allowSceneActivation = true;
			yield return new WaitForEndOfFrame();
			uiOp.allowSceneActivation = true;
			yield return new WaitForEndOfFrame();
			levelOp.allowSceneActivation = true;
			yield return null;
		}
	}
}
