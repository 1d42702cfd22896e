/*
 * Serializable bundle of reaction settings: target player, hit position, damage, knockback and
 * sensing conditions. It also holds runtime values in private fields or an auto-property, exposed
 * through properties.
 */
using System;
using UnityEngine;
using HutongGames.PlayMaker;

[Serializable]
public class TriggerReactionData
{
    public FsmGameObject player;
    public ZalveLor.HitCollider.Position hitCollider;
    public FsmString reactionName;
    public FsmFloat damage;
    public FsmVector3 knockback;
    public FsmBool blockBreak;
    public FsmFloat delay;
    public ZalveLor.Conditions.SensePlayerCondition[] conditions;

    /// <summary>
    /// These are private without SerializeField, so Unity leaves them out of serialization and they
    /// only hold runtime values.
    /// </summary>
    private float            time;
    private PlayerController targetPlayerCtrl;

    public float             Time              { get { return time; }              set { time = value; }              }
    public PlayerController  TargetPlayerCtrl  { get { return targetPlayerCtrl; }  set { targetPlayerCtrl = value; }  }
    public bool              Sent              { get; set; }
}
