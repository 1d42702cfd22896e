/*
 * Each frame, sends nearEvent while the target is within threshold of the owner and farEvent
 * otherwise; a distance equal to threshold, such as 3 against 3, counts as near.
 */
using HutongGames.PlayMaker;

[ActionCategory("ZalveLor")]
public class IsEnemyNear : PlayerStateAction
{
    public FsmGameObject target;
    public FsmEvent nearEvent;
    public FsmEvent farEvent;
    public FsmFloat threshold;

    public override void OnEnter()
    {
        checkNear();
    }

    public override void OnUpdate()
    {
        checkNear();
    }

    private void checkNear()
    {
        if ((target.Value.transform.position - Owner.transform.position).magnitude <= threshold.Value)
        {
            Fsm.Event(nearEvent);
        }
        else
        {
            Fsm.Event(farEvent);
        }
    }
}
