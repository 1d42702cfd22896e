/*
 * PlayMaker action that, on entry, replaces the player's velocityHistory with a new two-item list
 * holding firstValue then lastValue; it never calls Finish.
 */
using System.Collections.Generic;
using UnityEngine;
using HutongGames.PlayMaker;

namespace ZalveLor 
{
	public class SetVelocityHistoryValues : PlayerStateAction {
		public FsmVector3 firstValue;
		public FsmVector3 lastValue;

		public override void OnEnter()
		{
			PlayerController player = this.playerCtrl;
			List<Vector3> history = new List<Vector3>();
			history.Add(this.firstValue.Value);
			history.Add(this.lastValue.Value);
			player.velocityHistory = history;
		}
	}
}
