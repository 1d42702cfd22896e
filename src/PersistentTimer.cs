/*
 * Adds the frame time to the time variable on each update. Once time reaches targetTime, it sends
 * finishEvent and finishes. Nothing here zeroes time when the state is entered.
 */
using UnityEngine;
using HutongGames.PlayMaker;

[ActionCategory("ZalveLor")]
public class PersistentTimer : PlayerStateAction
{
    public FsmFloat time;
    public FsmFloat targetTime;
    public FsmEvent finishEvent;

    public override void Reset()
    {
        time = 0.0f;
        targetTime = 1.0f;
        finishEvent = null;
    }

    public override void OnUpdate()
    {
        time.Value += Time.deltaTime;

        if (time.Value >= targetTime.Value)
        {
            Fsm.Event(finishEvent);
            Finish();
        }
    }
}
