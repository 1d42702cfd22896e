using UnityEngine;

/// <summary>
/// On entry, finds the barrel run sensor under the owner and frees the barrel it sensed.
/// </summary>
public class RemoveBarrelConstraints : PlayerStateAction
{
    public HutongGames.PlayMaker.FsmString triggerName = "Triggers/BarrelRunSensor";

    BarrelLandSensor _barrelLandSensor;

    public override void OnEnter()
    {
        Init();
        RemoveConstraints();
    }

    void Init()
    {
        var landSensor = Owner.transform.Find(triggerName.Value);
        _barrelLandSensor = landSensor.GetComponent<BarrelLandSensor>();
    }

    /// <summary>
    /// Needs Init to have run first; clears every position and rotation lock on the sensed barrel.
    /// </summary>
    void RemoveConstraints()
    {
        var go = _barrelLandSensor.BarrelToken;
        if (go == null)
            return;

        var rb = go.GetComponent<Rigidbody>();
        rb.constraints = RigidbodyConstraints.None;
    }
}
