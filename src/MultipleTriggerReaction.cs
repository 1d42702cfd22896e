/*
 * Fires delayed hit reactions on other players, one for each configured TriggerReactionData entry,
 * and passes this player's GameObject as the source. OnEnter looks up each entry's target
 * PlayerController and clears that entry's timer and sent flag. OnUpdate then checks each entry
 * before advancing its timer. An entry is sent at most once per state entry, and only when all its
 * conditions pass. If the conditions fail, the entry is checked again on later frames.
 */
using System.Linq;
using ZalveLor;
using ZalveLor.Conditions;
using HutongGames.PlayMaker;
using UnityEngine;

[ActionCategory("ZalveLor")]
public class MultipleTriggerReaction : PlayerStateAction
{
    public TriggerReactionData[] triggerReactions;

	private float time;

	public override void Reset()
	{
        triggerReactions = new TriggerReactionData[0];

		foreach (var reaction in triggerReactions) {
			reaction.player = null;
			reaction.hitCollider = reaction.hitCollider;
			reaction.reactionName = null;
			reaction.damage = null;
			reaction.knockback = null;
			reaction.blockBreak = false;
			reaction.delay = null;
		}
	}

	public override void OnEnter()
	{
		foreach (var data in triggerReactions) {
			// The target is read from the entry's player object on every entry, so a rebound
			// variable is picked up the next time the state starts.
			data.TargetPlayerCtrl = data.player.Value.GetComponent<PlayerController>();

			if (data.TargetPlayerCtrl == null) {
				Debug.LogError(LogTag + "Missing enemy player reference");
				continue;
			}

			Debug.Log(LogTag + "Target player name: " + data.TargetPlayerCtrl.name);

			data.Time = 0;
			data.Sent = false;
		}
    }

	public override void OnUpdate()
	{
		foreach (var data in triggerReactions) {
			// The check runs before the timer is advanced, so an entry with a delay of 0 fires on
			// the first update.
			CheckSend(data);
			UpdateTimer(data);
		}
	}

	private void CheckSend(TriggerReactionData data)
	{
		// Each reaction is sent once per entry, on the first update after its delay.
		if (data.Sent || data.Time < data.delay.Value) {
			return;
		}

		// SingleOrDefault returns null when the target has no HitController, and it throws when
		// the target has more than one.
		var singlePlayerHitController = data.TargetPlayerCtrl.GetComponentsInChildren<HitController>().SingleOrDefault();
		if (singlePlayerHitController != null) {
			if (ConditionsAreValid(data)) {
				Debug.Log(LogTag + "Conditions are valid");

				var reactionData = new ReactionData {
					reactionName = data.reactionName.Value,
					damage = data.damage.Value,
					knockback = data.knockback.Value,
					blockBreak = data.blockBreak.Value,
					hitCollider = data.hitCollider
				};
				singlePlayerHitController.triggerReaction (reactionData, playerCtrl.gameObject);
				data.Sent = true;
			} else {
				Debug.Log (LogTag + "Conditions are not valid");
			}
		} else {
			Debug.LogError (LogTag + "There was no HitController in player " + data.TargetPlayerCtrl.name);
		}
    }

	private void UpdateTimer(TriggerReactionData data)
	{
		data.Time += Time.deltaTime;
	}

	private bool ConditionsAreValid(TriggerReactionData data)
	{
		// With an empty conditions list, All returns true, so the reaction always fires. Each
		// condition gets null as its first argument and the target player as its second.
		return data.conditions.All(c => c.Check(null, data.TargetPlayerCtrl));
	}
}
