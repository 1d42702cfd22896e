/*
 * On every physics step, fetches the owner's Rigidbody again and replaces its constraints with the
 * bitwise OR of the configured constraint flags.
 */
using HutongGames.PlayMaker;
using UnityEngine;

[ActionCategory("ZalveLor")]
public class BarrelHandleFreeze : FsmStateAction
{
    public RigidbodyConstraints[] constraints;
    private Rigidbody m_Rb;

    public override void OnFixedUpdate()
    {
        Init();
        Operate();
    }

    private void Init()
    {
        m_Rb = Owner.GetComponent<Rigidbody>();
    }

    private void Operate()
    {
        ResetConstraints();
        m_Rb.constraints = GetPreparedConstraints();
    }

    private void ResetConstraints()
    {
        m_Rb.constraints = 0;
    }

    private RigidbodyConstraints GetPreparedConstraints()
    {
        // Starting from 0 means an empty array gives no constraints. For example, FreezePositionX
        // and FreezeRotationZ combine into a mask with both flags set.
        RigidbodyConstraints bitCombo = 0;
        foreach (RigidbodyConstraints constraint in constraints)
        {
            bitCombo |= constraint;
        }

        return bitCombo;
    }
}
