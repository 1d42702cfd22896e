/*
 * Sends grabbedEvent when a GrabTarget sits on the AI's targeted player or any of its parents, and
 * notGrabbedEvent otherwise. The check runs on entry and, when everyFrame is set, on each update.
 * With no current target nothing is sent, and the action never finishes on its own.
 */
using System.Linq;

using ZalveLor;
using HutongGames.PlayMaker;
using UnityEngine;

namespace ZalveLor
{
	[ActionCategory("ZalveLor/AI")]
	public class AICheckGrabbed : AIPlayerStateAction
	{
		public FsmEvent grabbedEvent, notGrabbedEvent;
		public FsmBool everyFrame;

		public override void OnEnter()
		{
			CheckGrabbed();
		}

		public override void OnUpdate()
		{
			if (everyFrame.Value)
			{
				CheckGrabbed();
			}
		}

		private void CheckGrabbed()
		{
			if (aiTargetCtrl.currTarget == null)
			{
				return;
			}

			var targets = aiTargetCtrl.currTarget.targetPlayer.GetComponentsInParent<GrabTarget>();
			Debug.Log("targets: " + targets.Length);
			var isGrabbed = targets.Any();

			if (isGrabbed) {
				Debug.Log("Target " + aiTargetCtrl.currTarget.name);
			}

			Fsm.Event (isGrabbed ? grabbedEvent : notGrabbedEvent);
		}
	}
}
