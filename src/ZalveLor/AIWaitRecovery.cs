/*
 * Counts time from entry and, once at least time seconds have passed and the locked target's
 * player is on the Player layer, sends finishEvent and finishes. After the time has elapsed, only
 * the layer condition holds it back.
 */
using HutongGames.PlayMaker;

using UnityEngine;

namespace ZalveLor
{
	[ActionCategory("ZalveLor")]
    public class AIWaitRecovery : FsmStateAction
	{
		[ObjectType(typeof(TargetLock))]
		public FsmObject target;
		public FsmFloat time;
		public FsmEvent finishEvent;

		private float currTime;
		private TargetLock targetLock;

		public override void OnEnter ()
		{
			targetLock = (TargetLock)target.Value;
			currTime = 0;
		}

		public override void OnUpdate ()
		{
			currTime += Time.deltaTime;

			if (currTime >= time.Value && targetLock.targetPlayer.gameObject.layer == Layers.Player)
			{
				Fsm.Event (finishEvent);
				Finish ();
			}
		}
	}
}
