/*
 * Base for timed input listeners. OnEnter resets the flags, may check once at once, and subscribes
 * to input and animation-complete events until OnExit. Each input runs doCheck, which asks the
 * subclass's checkCondition. On the first pass the event fires at once, or, with waitAnimationEnd,
 * later: when animation progress reaches exitTime or the animation completes. eventTriggered
 * limits the event to one send per entry.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace ZalveLor {
  [ActionCategory("ZalveLor/Input")]
  public abstract class BaseInputListener: PlayerStateAction
  {
    private bool conditionPassed;
    private bool eventTriggered;
        
    public abstract float fromTime { get; }
    public abstract float toTime { get; }
    public abstract FsmEvent inputEvent { get; }
    public abstract bool waitAnimationEnd { get; }
    public abstract float exitTime { get; }
    
    protected BaseInputController inputCtrl;

    protected abstract bool checkCondition();

    public override void OnEnter()
    {
      inputCtrl = playerCtrl.GetComponent<BaseInputController>();
            
      conditionPassed = false;
      eventTriggered = false;
            
      // A window that starts at 0 is checked before any new input arrives, so an input already
      // waiting in the controller can count.
      if (fromTime <= 0f)
        doCheck();

      inputCtrl.Input += onInput;
      animationCtrl.AnimationComplete += onAnimationComplete;
    }

    public override void OnExit()
    {
      // Unsubscribing stops a later input or animation end from raising this listener's event
      // after the state has been left.
      inputCtrl.Input -= onInput;
      animationCtrl.AnimationComplete -= onAnimationComplete;
    }

    public override void OnUpdate()
    {
      if (waitAnimationEnd && conditionPassed && !eventTriggered) // to check if time has passed
      {
        // Animation progress as a fraction: time 0.6 with endTime 0.75 gives 0.8, which fires when
        // exitTime is 0.8.
        float currentAnimationTime = (animationCtrl.time / animationCtrl.endTime);
        if (currentAnimationTime >= exitTime)
        {
          triggerEvent();
        }
      }
    }

    private void onAnimationComplete()
    {
      if (waitAnimationEnd && conditionPassed && !eventTriggered)
        triggerEvent();
    }

    private void onInput(InputEntry inputEntry)
    {
      doCheck();
    }

    protected void doCheck()
    {
      if (!conditionPassed && checkCondition())
      {
        if(!waitAnimationEnd)
          triggerEvent();

        // Set after a pass even when the event already fired, so later inputs skip checkCondition
        // and cannot send again.
        conditionPassed = true;
      }
    }

    protected void triggerEvent()
    {
      Fsm.Event(inputEvent);
      eventTriggered = true;
      Finish();
    }
  }
}
