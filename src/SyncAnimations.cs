/*
 * Sets this player's animation time to the other player's animation time plus an offset, then
 * finishes at once.
 */
using HutongGames.PlayMaker;

[ActionCategory("ZalveLor")]
public class SyncAnimations : PlayerStateAction
{
	[UIHint(UIHint.Variable)]
	public FsmGameObject otherPlayer;
	public FsmFloat offset;

	public override void Reset() {
		otherPlayer = null;
		offset = 0;
	}

	public override void OnEnter()
	{
		var otherPlayerCtrl = otherPlayer.Value.GetComponent<PlayerController> ();
		var otherAnimCtrl = otherPlayerCtrl.GetComponentInChildren<AnimationController> ();

		// Example: the other player is at 1.2 and offset is 0.3, so this animation jumps to 1.5.
		animationCtrl.time = otherAnimCtrl.time + offset.Value;
		Finish ();
	}
}
