/*
 * Turns horizontal input into one of two FSM events each frame. A negative value sends
 * negativeEvent and a positive one sends positiveEvent, read from either the move axis or the
 * D-pad.
 */
using HutongGames.PlayMaker;

public class UIDirectionalInputListener : FsmStateAction
{
    public FsmEvent positiveEvent;
    public FsmEvent negativeEvent;
    public InputManager.InputSource source;

    public override void OnUpdate()
    {
        float horizontal = InputManager.GetInput(source, InputManager.InputAction.MoveHorizontal);
        float dpad = InputManager.GetInput(source, InputManager.InputAction.DHorizontal);

        // Each branch needs the other axis to be exactly zero, so a frame where both the stick and
        // the D-pad are off-centre sends nothing.
        if (horizontal != 0 && dpad == 0)
        {
            Fsm.Event(horizontal < 0 ? negativeEvent : positiveEvent);
        }

        if (dpad != 0 && horizontal == 0)
        {
            Fsm.Event(dpad < 0 ? negativeEvent : positiveEvent);
        }
    }
}
