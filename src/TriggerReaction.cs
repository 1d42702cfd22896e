/*
 * Sends a hit reaction to a target player and to a list of other players, once per state entry,
 * after a delay and only when shared conditions hold. OnEnter resets per-entry state and resolves
 * the players. CheckSend then runs on entry and every frame until it has sent once. Each recipient
 * must have a HitController and pass the per-character conditions. It gets ReactionData with
 * knockback mirrored by the attacker's facing, plus an optional coin reward. A sound plays at most
 * once per entry, shared by all recipients. Slow motion is applied only for players in the
 * other-players list.
 */
using System.Collections.Generic;
using System.Linq;
using ZalveLor.Conditions;
using HutongGames.PlayMaker;
using UnityEngine;

[ActionCategory("ZalveLor")]
public class TriggerReaction : PlayerStateAction
{
	public FsmOwnerDefault player;
	[ArrayEditor(VariableType.GameObject)]
	public FsmArray otherPlayers;
	public ZalveLor.HitCollider.Position hitCollider;
	public FsmString reactionName;
	public FsmFloat damage;
	public FsmVector3 knockback;
	public FsmBool knockbackFollowsFacing;
	public FsmBool blockBreak;
	public FsmFloat delay;
	public FsmBool ifNonHittable;
	public SensePlayerCondition[] conditions;
	/// <summary>
	/// Checked for each hit player; conditions are checked once against the target player.
	/// </summary>
	public SensePlayerCondition[] perCharacterConditions;
    public FsmBool silent;
    public ZalveLor.SlowMotionProfile slowMotionOnHit;
    public AudioClip playSoundOnHit;

	public FsmBool addCoinRewardToHitPlayers;
	public FsmInt coinsReward;

	private PlayerController _targetPlayerCtrl;
	/// <summary>
	/// Filled in OnEnter from otherPlayers, and rebuilt on each entry so players from an earlier
	/// entry are not hit again.
	/// </summary>
	private List<PlayerController> _otherPlayers = new List<PlayerController>();
	private float _time;
    private bool _success;
    private bool _soundPlayed;

	public override void Reset()
	{
		player = null;
		hitCollider = ZalveLor.HitCollider.Position.FrontUpper;
		reactionName = null;
		damage = null;
		knockback = null;
		blockBreak = false;
		delay = null;
		_time = 0;
        _success = false;
        _otherPlayers = new List<PlayerController>();
	}

	public override void OnEnter()
	{
        _success = false;
        _otherPlayers = new List<PlayerController>();
        _soundPlayed = false;
        GameObject go = Fsm.GetOwnerDefaultTarget(player);
		// A missing owner target leaves _targetPlayerCtrl null, which skips the target branch but
		// still lets other players be hit.
		_targetPlayerCtrl = go ? go.gameObject.GetComponent<PlayerController>() : null;

		if (otherPlayers.Values != null)
		{
			// Null entries and GameObjects without a PlayerController are skipped rather than
			// stopping the loop.
			foreach (var otherPlayer in otherPlayers.Values.Cast<GameObject>())
			{
				if (otherPlayer == null)
					continue;

				PlayerController pCtrl = otherPlayer.GetComponent<PlayerController>();
				if (pCtrl == null) continue;
				_otherPlayers.Add(pCtrl);
			}	
		}

        _time = 0;
		CheckSend();
	}

	public override void OnUpdate()
	{
		CheckSend();
        // Time is added after the check, so with delay 0 the send happens in OnEnter, and with a
        // positive delay it happens on the first frame after the accumulated time reaches it.
        _time += Time.deltaTime;
	}

	void CheckSend()
	{
        if (_success)
            return;
        
        if (_time < delay.Value)
			return;

		// A failed shared check returns before _success is set, so it is tried again every frame
		// until it passes.
		if (!ConditionsAreValid())
			return;

		// check the target player
		if (_targetPlayerCtrl != null)
		{
			var hitController = _targetPlayerCtrl.GetComponentInChildren<ZalveLor.HitController>(true);

			if (hitController != null && CharacterConditionsAreValid(_targetPlayerCtrl))
			{
				Vector3 kb;
				if (knockbackFollowsFacing.Value) {
					kb = knockback.Value;
					// Example: knockback (3,2,0) with the attacker facing left becomes (-3,2,0).
					kb.x = playerCtrl.facingRight ? kb.x : -kb.x;
				} else {
					kb = knockback.Value;
				}

				var data = new ZalveLor.ReactionData()
				{
					reactionName = reactionName.Value,
					damage = damage.Value,
					knockback = kb,
					blockBreak = blockBreak.Value,
					hitCollider = hitCollider,
					silent = silent.Value,
					isTriggerReaction = true
				};

                if (playSoundOnHit != null && !_soundPlayed)
                {
                    _soundPlayed = true;
                    // _soundPlayed is shared with the other-players loop, so one hit sound plays
                    // per entry no matter how many players are hit.
                    ZalveLor.AudioManager.Instance.Play(playSoundOnHit, 1f, 0f, 0f, 1f, playerCtrl.transform.position, AudioReverbPreset.Off, ZalveLor.AudioType.SFX, false, false, false, false, null);
                }

				if (addCoinRewardToHitPlayers.Value) {
					var comboSequenceTargetCtrl =
						hitController.playerCtrl.GetComponentInChildren<ZalveLor.ComboSequenceTargetCtrl>();
					// A player without a coin reward still gets the reaction.
					if (comboSequenceTargetCtrl != null)
						comboSequenceTargetCtrl.IncreaseCurrentCoinReward(coinsReward.Value);
				}

				hitController.triggerReaction(data, playerCtrl.gameObject);
			}
			else
				Debug.LogError("There was no HitController in player " + _targetPlayerCtrl.name + " or character conditions were not verified.");
		}

		// trigger the reaction in all other players
		foreach (var pCtrl in _otherPlayers)
		{
			var hitController = pCtrl.GetComponentInChildren<ZalveLor.HitController>(true);

			if(hitController != null && CharacterConditionsAreValid(pCtrl))
			{
				Vector3 kb;
				if (knockbackFollowsFacing.Value) {
					kb = knockback.Value;
					kb.x = playerCtrl.facingRight ? kb.x : -kb.x;
				} else {
					kb = knockback.Value;
				}

				// Unlike the target's data, this data sets no silent flag.
				var data = new ZalveLor.ReactionData()
				{
					reactionName = reactionName.Value,
					damage = damage.Value,
					knockback = kb,
					blockBreak = blockBreak.Value,
					hitCollider = hitCollider,
					isTriggerReaction = true
				};

                if (playSoundOnHit != null && !_soundPlayed)
                {
                    _soundPlayed = true;
                    ZalveLor.AudioManager.Instance.Play(playSoundOnHit, 1f, 0f, 0f, 1f, playerCtrl.transform.position, AudioReverbPreset.Off, ZalveLor.AudioType.SFX, false, false, false, false, null);
                }

                if (slowMotionOnHit != null)
                {
                    // Enabled once for each other player hit, inside the loop.
                    SlowMotionManager.Instance.Enable(slowMotionOnHit.data, null);
                }

				if (addCoinRewardToHitPlayers.Value) {
					var comboSequenceTargetCtrl =
						hitController.playerCtrl.GetComponentInChildren<ZalveLor.ComboSequenceTargetCtrl>();
					if (comboSequenceTargetCtrl != null)
						comboSequenceTargetCtrl.IncreaseCurrentCoinReward(coinsReward.Value);
				}

				hitController.triggerReaction(data, playerCtrl.gameObject);
			}
			else
			{
				Debug.LogError("There was no HitController in player " + pCtrl.name + " or character conditions were not verified.");
			}
		}

		// Set even when some or all recipients failed and were only logged, so they are not
		// retried during this entry.
		_success = true;

	}

	private bool ConditionsAreValid()
	{
		// All returns true for an empty array, so no conditions means always valid. The target
		// passed in may be null.
		return conditions.All(c => c.Check(playerCtrl, _targetPlayerCtrl));
	}

	private bool CharacterConditionsAreValid(PlayerController p)
	{
		// Each condition receives the attacker and the specific player being hit.
		return perCharacterConditions.All(c => c.Check(playerCtrl, p));
	}
}
