/*
 * Serializable description of one triggered action: names, damage, knockback, block breaking,
 * which player or character to exclude, sensing conditions and per-case reactions.
 */
using ZalveLor;
using ZalveLor.Conditions;
using System;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class ActionTriggerData
{
    [System.Serializable]
    public class Reaction : ReactionData
    {

    }

    /// <summary>
    /// Auto-properties such as this one and actionTimestamp are not serialized by Unity, so they
    /// are set only from code.
    /// </summary>
    public string actionName { get; set; }
    public string triggerName;
    public string reactionName;
    public float damage;
    public Vector3 knockback;
    public bool blockBreak;
    public PlayerController exclude;
    public bool excludeCharacter;
    public PlayerController.Character character;
    public SensePlayerCondition[] conditions;
    public List<Reaction> specificReactions = new List<Reaction>();
    public float actionTimestamp { get; set; }
    public bool silent;
}
