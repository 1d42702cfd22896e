/*
 * Menu button that moves both player slots to the story manager's rhino and metal rhino level
 * spawns, then hides the menu manager's menu.
 */
using ZalveLor;
using UnityEngine;

public class GoToLevelSpawnAction : MenuAction {

    public override void ExecuteAction()
    {
        StoryManager storyManager = FindObjectOfType<StoryManager>();
        MenuManager menuManager = FindObjectOfType<MenuManager>();
        SlowMotionManager slowmoManager = FindObjectOfType<SlowMotionManager>();

        storyManager.MovePlayers(storyManager.rhinoLevelSpawn, storyManager.metalRhinoLevelSpawn, true);

        menuManager.show(false, true);
    }
}
