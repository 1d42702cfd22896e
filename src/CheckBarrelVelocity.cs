/*
 * Each frame, sends eventIfStopped while the owner's horizontal movement between two recorded
 * positions is within the error tolerance.
 */
using ZalveLor;
using HutongGames.PlayMaker;
using UnityEngine;

public class CheckBarrelVelocity : PlayerStateAction
{
    public FsmEvent eventIfStopped;

    public float velocity;

    private Rigidbody _rb;
    private PlayerController _pc;

    public FsmFloat error = 0f;

    public override void OnEnter()
    {
        _rb = Owner.GetComponent<Rigidbody>();
        _pc = Owner.GetComponent<PlayerController>();
    }

    public override void OnUpdate()
    {
        CheckVelocity();
    }

    private void CheckVelocity()
    {
        // This is an X displacement per sample, not divided by time. For example, 2.00 and 2.03
        // give 0.03, which counts as stopped with an error of 0.05.
        velocity = Mathf.Abs(_pc.positionHistory[1].x - _pc.positionHistory[0].x);

        if (velocity <= error.Value)
        {
            Fsm.Event(eventIfStopped);
        }
    }
}
