/*
 * Menu button that asks the scene's MenuManager to resume the game.
 */
using ZalveLor;
using UnityEngine;

public class ResumeAction : MenuAction {

    public override void ExecuteAction()
    {
        MenuManager menuManager = FindObjectOfType<MenuManager>();
        menuManager.ResumeGame();
    }
}
