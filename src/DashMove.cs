/*
 * On enter, takes the float FSM variable named by velocityFsmVariableName and sets it to
 * velocityMultiplier with the old value's sign. A coroutine restores the old value after
 * dashTimeDuration seconds. Example: old value -2 and multiplier 5 give -5, then -2 again; an old
 * value of 0 counts as positive.
 */
using HutongGames.PlayMaker;
using System.Collections;
using UnityEngine;

public class DashMove : FsmStateAction
{

    public FsmFloat velocityMultiplier;
    public FsmFloat dashTimeDuration;
    public FsmString velocityFsmVariableName;

    FsmFloat mulValue;
    float currentMultiplierValue;
    float currentSign;

    public override void OnEnter()
    {
        mulValue = Fsm.Variables.GetFsmFloat(velocityFsmVariableName.Value);
        currentMultiplierValue = mulValue.Value;
        currentSign = Mathf.Sign(currentMultiplierValue);
        StartCoroutine(Dash());

    }

    IEnumerator Dash()
    {

        mulValue.Value = velocityMultiplier.Value * currentSign;
        yield return new WaitForSeconds(dashTimeDuration.Value);
        mulValue.Value = currentMultiplierValue;

    }


}
