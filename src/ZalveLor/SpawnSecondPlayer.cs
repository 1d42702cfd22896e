/*
 * When the state is entered, starts the split personality through PlayersManager and, if a
 * variable is given, stores the second player's object in it.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace ZalveLor
{
  public class SpawnSecondPlayer : PlayerStateAction
  {
    public FsmGameObject instance;
    private StoryManager _storyManager;
    
    public override void OnEnter()
    {
      PlayersManager.Instance.StartSplitPersonality();

      if (instance != null)
      {
        instance.Value = PlayersManager.Instance.SecondPlayer.gameObject;
      }
    }
  } 
}
