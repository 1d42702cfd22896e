using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// PlayMaker dosen't allow to send events to other objects, This class is for that
/// </summary>
public class BarrelGrabExplosionController : MonoBehaviour
{
    public string targetEvent;
    public string targetFsm;
    public string targetReactionsFsm;
    
    //States where we will check if the player is grabbed to enable the explosion
    public string[] targetStates;

    //Extra variable that is going to allow implement an extra security check
    public bool enableExplosionReaction;

    //We need to store this fsms, because we are one level up and this fsms are from the children
    private PlayMakerFSM m_Fsm;
    private PlayMakerFSM m_RFsm;
    
    void Start()
    {
        // Both lookups search this object and its children for the named FSMs.
        m_Fsm = GetComponentsInChildren<PlayMakerFSM>().FirstOrDefault(f => f.FsmName == targetFsm);
        m_RFsm = GetComponentsInChildren<PlayMakerFSM>().FirstOrDefault(f => f.FsmName == targetReactionsFsm);
    }

    /// <summary>
    /// Fires at most once: after sending the event the flag is cleared, so a second grab needs
    /// enableExplosionReaction set true again from outside.
    /// </summary>
    void Update()
    {
        //Check if we are in one of the correct states for explode the barrel
        if (targetStates.Contains(m_Fsm.ActiveStateName) && enableExplosionReaction)
        {
            //Fire explosion event
            m_RFsm.SendEvent(targetEvent);

            //Disable so not trigger more explosion events
            enableExplosionReaction = false;
        }
    }
}
