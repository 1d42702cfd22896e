using UnityEngine;

public class ReloadGameAction : MenuAction
{
    
	public override void ExecuteAction()
	{
		// Falls back to "TrainStation" and "Game" when the game-type prefs are missing.
		string storyScene = PlayerPrefs.GetString("scene_name", "TrainStation");
        string gameType = PlayerPrefs.GetString("game_type", "Game");

        // Only the "_Game" scene is transitioned to; for example, "TrainStation_Game".
        string levelScene = storyScene + "_Game";
        string gameScene = storyScene + "_" + gameType;

        ZalveLor.SceneManager.transitionTo(levelScene);

	}
}
