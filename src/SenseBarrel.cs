/*
 * Watches a barrel sensor found under the owner at frontSensorPath. It sends ownerEvent when the
 * sensor touches a barrel whose type is in barrelsAllowed and, if requireVerticalPosition is set,
 * that barrel is not lying horizontal. The check runs on entry and, with everyFrame, on every
 * update. The action never finishes by itself, so ownerEvent is what moves the FSM on.
 */
using System.Linq;
using UnityEngine;

[HutongGames.PlayMaker.ActionCategory("ZalveLor")]
public class SenseBarrel : HutongGames.PlayMaker.FsmStateAction
{
    public HutongGames.PlayMaker.FsmString frontSensorPath;

    public HutongGames.PlayMaker.FsmEvent ownerEvent;

    public BarrelProperties.EBarrelType[] barrelsAllowed;

    /// <summary>
    /// Determine if the barrel is Horizontal or Vertical
    /// </summary>
    public HutongGames.PlayMaker.FsmBool requireVerticalPosition = true;

    /// <summary>
    /// Check every Frame  if the FSM is updated 
    /// </summary>
    public HutongGames.PlayMaker.FsmBool everyFrame = true;

    private BarrelSensor m_BarrelSensor;
    private BarrelProperties m_BarrelProperties;

    public override void OnEnter()
    {
        Init();
        Check();
    }

    public override void OnUpdate()
    {
        if (everyFrame.Value)
            Check();
    }

    /// <summary>
    /// Returns true only for a colliding barrel of an allowed type. For example, a vertical-only
    /// check against a horizontal barrel returns false even when its type is allowed.
    /// </summary>
    bool Verified()
    {
        if (m_BarrelSensor.Colliding)
        {
            var type = m_BarrelSensor.collidingInstance.GetComponent<BarrelProperties>().BarrelType;
            if (barrelsAllowed.Contains(type))
            {
                if (requireVerticalPosition.Value)
                {
                    return m_BarrelSensor.horizontal == false;
                }
                return true;
            }
        }

        return false;
    }

    void Check()
    {
        if (Verified())
            Fsm.Event(ownerEvent);
    }

    void Init()
    {

        var frontSensor = Owner.transform.Find(frontSensorPath.Value);
        if (frontSensor == null)
        {
            Debug.LogWarning("Front sensor needed in SenseBarrel.cs");
            return;
        }
        m_BarrelSensor = frontSensor.GetComponent<BarrelSensor>();
        if (m_BarrelSensor == null)
        {
            Debug.Log("BarrelSensor needed in SenseBarrel.cs");
            return;
        }
        m_BarrelProperties = m_BarrelSensor.GetComponent<BarrelProperties>();
    }
}
