/*
 * Detects a hammer strike on a barrel. On enter and every frame after, it finds the
 * BelowBarrelSensor at a fixed child path under the owner. While that sensor reports a collision,
 * it sends eventName to the FSM named fsmName on the barrel the sensor holds, again every frame
 * the collision lasts. CheckHammer is a raycast-based check that finds barrels below the owner by
 * their BarrelProperties component.
 */
using HutongGames.PlayMaker;
using UnityEngine;

public class CheckHammerBarrel : FsmStateAction
{
    bool ch;
    public FsmFloat rayLength = 0.5f;
    public FsmString fsmName = "Reactions";
    public FsmString eventName = "SET_THIS_VARIABLE";
    public FsmBool debug = false;
    public bool useSensor = true;
    /// <summary>
    /// Not public, so the editor does not expose it and the path stays fixed.
    /// </summary>
    FsmString sensorHierarchyPath = "Sensors/BelowBarrelSensor";
    public override void OnEnter()
    {
        ch = false;
        CheckHammerSensor();
    }

    public override void OnUpdate()
    {


        CheckHammerSensor();

    }

    bool IsBarrel(GameObject c)
    {
        var barrelProperties = c.GetComponent<BarrelProperties>();
        return barrelProperties != null;
    }

    void CheckHammerSensor()
    {
        // The lookup repeats on every call, so a missing sensor only logs and is retried the next
        // frame.
        Transform t = Owner.transform.Find(sensorHierarchyPath.Value);
        if (t == null)
        {
            Debug.Log("CheckHammerBarrel.cs: Sensor for hammer not found");
            return;
        }
        BelowBarrelSensor belowCheck = t.GetComponent<BelowBarrelSensor>();
        if (belowCheck == null)
        {
            Debug.Log("CheckHammerBarrel.cs: sensor was found but not its component");
            return;
        }
        if (belowCheck.colliding)
        {
            Debug.Log("Hammer barrel found");
            // The FSM is searched on the barrel object the sensor recorded, picked by name among
            // that object's FSMs.
            PlayMakerFSM r = PlayMakerFSM.FindFsmOnGameObject(belowCheck.barrel, fsmName.Value);
            if (r == null)
            {
                Debug.Log("There is no FSM for hammer check on CheckHammerBarrel.cs");
                return;
            }
            r.SendEvent(eventName.Value);
            ch = true;
        }
    }
    void CheckHammer()
    {
        if (debug.Value)
            Debug.DrawRay(Owner.transform.position, -Owner.transform.up * rayLength.Value);
        // Casts a downward ray of rayLength from the owner. The first barrel hit without the named
        // FSM ends the scan with return, so the remaining hits are skipped.
        RaycastHit[] hits = Physics.RaycastAll(Owner.transform.position, -Owner.transform.up, rayLength.Value);
        foreach (RaycastHit col in hits)
        {
            if (IsBarrel(col.collider.gameObject))
            { 
                PlayMakerFSM c = PlayMakerFSM.FindFsmOnGameObject(col.collider.gameObject, fsmName.Value);
                if (c == null)
                {
                    Debug.Log("There is no FSM for hammer check on CheckHammerBarrel.cs");
                    return;
                }
                c.SendEvent(eventName.Value);
            }
        }
    }

}
