using UnityEngine;
using ZalveLor;

/// <summary>
/// Payload sent with hit events, describing who hit what, where and how hard.
/// </summary>
public class HitEventData : HutongGames.PlayMaker.FsmEventData
{
    public string reactionName;
    public Vector3 hitPoint;
    public Vector3 knockback;  // player facing right
    public Trigger trigger;   // Trigger that triggered the hit
    public GameObject offender;  // Object that send the trigger
    public float damage;
}
