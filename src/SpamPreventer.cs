/*
 * Counts how often its state is entered within a time window and sends spamEvent once the count
 * exceeds maxCount. The window start and the count live in FSM variables, so they persist between
 * entries.
 */
using ZalveLor;
using HutongGames.PlayMaker;
using UnityEngine;

[ActionCategory("ZalveLor")]
public class SpamPreventer : PlayerStateAction
{
  public float interval;
  public int maxCount;

  [UIHint(UIHint.Variable)]
  public FsmFloat intervalTime;
  [UIHint(UIHint.Variable)]
  public FsmInt counter;

  public FsmEvent spamEvent;
  
  public override void Reset()
  {
    interval = 1f;
    maxCount = 3;
    intervalTime = null;
    counter = null;
    spamEvent = null;
  }

  public override void OnEnter()
  {
    bool useInterval = Time.time < intervalTime.Value + interval;
    
    if (useInterval)
    {
      // With maxCount 3 and interval 1, the fourth entry within one second of the window start
      // raises spamEvent and starts a new window at count 1.
      if (++counter.Value > maxCount)
      {
        resetCounter();
        Fsm.Event(spamEvent);
      }
    }
    else
    {
      resetCounter();
    }
  }

  private void resetCounter()
  {
    intervalTime.Value = Time.time;
    counter.Value = 1;
  }
}
