/*
 * Sends environment when the player variable's PlayerController is the Environment character and
 * nonEnvironment otherwise, then finishes at once.
 */
using HutongGames.PlayMaker;

[ActionCategory("ZalveLor")]
public class IsEnvironment : PlayerStateAction
{
    public FsmGameObject player;
    public FsmEvent environment;
    public FsmEvent nonEnvironment;
    
    public override void Reset()
    {
        player = null;
    }

    public override void OnEnter()
    {
        // Requires the variable to be set and to hold a PlayerController.
        if (player.Value.GetComponent<PlayerController>().character == PlayerController.Character.Environment)
        {
            Fsm.Event(environment);
        }
        else
        {
            Fsm.Event(nonEnvironment);
        }
        
        Finish();
    }
}
