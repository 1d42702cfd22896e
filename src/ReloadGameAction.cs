using UnityEngine;

public class ReloadGameAction : MenuAction
{
    
	public override void ExecuteAction()
	{
		// Falls back to "TrainStation" and "Game" when the game-type prefs are missing.
		string storyScene = PlayerPrefs.GetString("scene_name", "TrainStation");
        string gameType = PlayerPrefs.GetString("game_type", "Game");

        // Transitions to the "_Level" scene with the game-type scene on top; for example,
        // "TrainStation_Level" and "TrainStation_Game".
        string levelScene = storyScene + "_Level";
        string gameScene = storyScene + "_" + gameType;

        ZalveLor.SceneManager.transitionTo(levelScene, gameScene);

	}
}
