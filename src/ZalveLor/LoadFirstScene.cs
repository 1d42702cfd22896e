/*
 * Loads a scene by name, synchronously or asynchronously, then finishes.
 */
using HutongGames.PlayMaker;
using UnityEngine.SceneManagement;

namespace ZalveLor
{
	public class LoadFirstScene : FsmStateAction
	{
		public FsmString sceneName;

		public FsmBool async;

		public override void Reset()
		{
			sceneName = new FsmString
			{
				UseVariable = true
			};
		}

		public override void OnEnter()
		{
			// A null name loads the default scene synchronously whatever the async flag says; an
			// empty name falls back to the same default but still honours the flag.
			if (sceneName.Value == null)
			{
				UnityEngine.SceneManagement.SceneManager.LoadScene("TrainCrash_Game");
			}
			else
			{
				string text = ((sceneName.Value == string.Empty) ? "TrainCrash_Game" : sceneName.Value);
				if (async.Value)
				{
					UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(text);
				}
				else
				{
					UnityEngine.SceneManagement.SceneManager.LoadScene(text);
				}
			}
			Finish();
		}
	}
}
