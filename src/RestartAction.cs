/*
 * Restarts the current story by unloading and reloading both its level and game-type scenes, named
 * from PlayerPrefs with TrainStation and Game as defaults, in one transition.
 */
using UnityEngine;

public class RestartAction : MenuAction
{
	public override void ExecuteAction()
	{
		string storyScene = PlayerPrefs.GetString("scene_name", "TrainStation");
        string gameType = PlayerPrefs.GetString("game_type", "Game");

        string levelScene = storyScene + "_Level";
        string gameScene = storyScene + "_" + gameType;

        ZalveLor.SceneManager.alsoUnload(levelScene, gameScene);
        ZalveLor.SceneManager.alsoLoad(levelScene, gameScene);
        ZalveLor.SceneManager.doTransition();
	}
}
