/*
 * Tests the configured sense conditions against the targeted player on entry and sends
 * verifiedEvent or notVerifiedEvent according to the result. It does not call Finish.
 */
using HutongGames.PlayMaker;


using ZalveLor.Conditions;

namespace ZalveLor
{
	[ActionCategory("ZalveLor/AI")]
	public class AITestSensePlayerCondition : AIPlayerStateAction
	{
		public SensePlayerCondition[] conditions;
		public FsmEvent verifiedEvent, notVerifiedEvent;

		public override void OnEnter ()
		{
			var clicked = Utilities.Conditions.Verified (conditions, null, targetPlayer);

			Fsm.Event (clicked ? verifiedEvent : notVerifiedEvent);
		}
	}
}
