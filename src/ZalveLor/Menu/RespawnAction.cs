/*
 * Menu button that asks the scene's StoryManager to respawn the players.
 */
using UnityEngine;
using ZalveLor;

namespace ZalveLor.Menu
{
    public class RespawnAction : MenuAction
    {
        public override void ExecuteAction()
        {
            StoryManager storyManager = FindObjectOfType<StoryManager>();
            storyManager.RespawnPlayers();
        }
    }
}
