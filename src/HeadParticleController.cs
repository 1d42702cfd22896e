using System;
using UnityEngine;

public class HeadParticleController : MonoBehaviour
{
    public string offenderName;
    public string fsmName;

    [Range(0.0f, 360.0f)]
    public float degreesIfLeft;

    [Range(0.0f, 360.0f)]
    public float degreesIfRight;

    private PlayMakerFSM _reactions;

    private const string LOG = "HeadParticleController - ";

    /// <summary>
    /// The direction is set only once per enable, so a pooled or reused effect must be re-enabled
    /// to face a new offender.
    /// </summary>
    void OnEnable() 
    {
        _reactions = PlayMakerFSM.FindFsmOnGameObject(GetRoot(), fsmName);

        if (_reactions == null)
        {
            Debug.Log(LOG + string.Format("Fsm named {0} not found on object {1}", fsmName, GetRoot().name));
            return;
        }

        // The offender is read from a GameObject variable on the root's FSM; either the FSM or the
        // variable may be missing, and each case only logs.
        var offender = _reactions.FsmVariables.GetFsmGameObject(offenderName);

        if (offender == null)
        {
            Debug.Log(LOG + "Offender variable not found on fsm");
            return;
        }

        if (offender.Value != null)
        {
            //If the player comes from the left,
            //rotation is modified for changing the direction of the smoke
            float degrees = offender.Value.transform.position.x < transform.position.x ? degreesIfLeft : degreesIfRight;

            Debug.Log("HeadParticleController - Calculated rotation: " + degrees);

            // Only the Y angle changes; the local X and Z angles are kept.
            transform.localRotation = Quaternion.Euler(transform.localEulerAngles.x, degrees, transform.localEulerAngles.z);
        }
    }

    GameObject GetRoot()
    {
        // Needs a PlayerController among the parents, or this throws.
        return GetComponentInParent<PlayerController>().gameObject;
    }
}
