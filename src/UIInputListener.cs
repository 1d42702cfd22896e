/*
 * Polls every update for the release of one input action, then sends finishEvent or, when no event
 * is set, finishes the action.
 */
using UnityEngine;

using HutongGames.PlayMaker;
using ZenroNix;

[ActionCategory("ZalveLor")]
public class UIInputListener : FsmStateAction
{
    public FsmEvent finishEvent;
    public InputManager.InputAction input;
    public InputManager.InputSource source;
    public FsmBool bothSources = true;

    public override void OnUpdate()
    {
        bool inputUp = false;

        // With bothSources on, which is the default, a release by either Player1 or Player2 counts
        // and source is ignored.
        if (bothSources.Value)
        {
            inputUp = InputManager.GetInputUp(InputManager.InputSource.Player1, input)
                || InputManager.GetInputUp(InputManager.InputSource.Player2, input);
        }
        else
        {
            inputUp = InputManager.GetInputUp(source, input);
        }


        if (inputUp)
        {
            // With no event assigned, Finish only marks the action done, and no event is sent.
            if (finishEvent != null)
            {
                Fsm.Event(finishEvent);
            }
            else
            {
                Finish();
            }
        }
    }


}
