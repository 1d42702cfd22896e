/*
 * Copies the AI controller's current target lock into an FSM object variable when the state is
 * entered, then finishes immediately.
 */
using HutongGames.PlayMaker;
using ZalveLor;

[ActionCategory("ZalveLor/AI")]
public class AIGetCurrentTarget : AIPlayerStateAction
{
    [UIHint(UIHint.Variable)]
    [ObjectType(typeof(TargetLock))]
    public FsmObject target;

    public override void Reset()
    {
        target = null;
    }

    public override void OnEnter()
    {
        target.Value = aiTargetCtrl.currTarget;

        Finish();
    }
}
