/*
 * Menu button that transitions to the main UI menu scene.
 */
using UnityEngine;

public class MainMenuAction : MenuAction {
	public override void ExecuteAction()
	{
        ZalveLor.SceneManager.transitionTo(ZalveLor.Scenes.UI_Menu);
	}
}
