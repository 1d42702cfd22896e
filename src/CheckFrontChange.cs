/*
 * Records which side of the player the target is on along x when the state is entered, then sends
 * changeEvent whenever the target is on the other side.
 */
using UnityEngine;
using HutongGames.PlayMaker;

[ActionCategory ("ZalveLor")]
public class CheckFrontChange : PlayerStateAction
{
	public FsmGameObject target;
	public FsmEvent changeEvent;

	PlayerController targetPlayer = null;
	float startDistance;

    public CheckFrontChange()
	{
	}

	public override void Reset()
	{
		target = null;
		targetPlayer = null;
		changeEvent = null;
	}

	public override void OnEnter()
	{
		targetPlayer = target.Value.GetComponent<PlayerController>();
		startDistance = distance;
		checkFrontChange();
	}

	public override void OnUpdate()
	{
		checkFrontChange();
	}

	private float distance
	{
		get { return targetPlayer.transform.position.x - playerCtrl.transform.position.x; } 
	}

	private void checkFrontChange()
	{
		float d = distance;
		// A negative product means the sign flipped: start 2, now -1 gives -2 and fires. If the
		// start distance was exactly 0, the product is always 0 and nothing fires.
		if ( d * startDistance < 0 )
		{
			Fsm.Event( changeEvent );
		}
	}
}
