using System;
using UnityEngine;

namespace ZalveLor.PlayerMoves
{
	// To be used when assigning combo moves to a player
	[CreateAssetMenu(menuName = "ZalveLor/Fighting System/Player Combos", fileName = "NewPlayerCombo")]
	public class PlayerMove : ScriptableObject
	{
		public enum MoveWorldPlacementRequirement
		{
			Grounded,
			Airborne,
			Any
		}

		[Serializable]
		public class ActionData
		{
			/// <summary>
			/// Per-action input rules; checkFacingIfHorizontal and oppositeFacing relate the input
			/// direction to the fighter's facing.
			/// </summary>
			public string action;
			public bool checkFacingIfHorizontal;
			public bool oppositeFacing;
			public bool checkPress;
		}

		public string moveId;
		public ActionData[] actions;
		public int priority;
		public string fsmEvent;

		// Eventual move for some fighters should depend on whether they're grounded or airborne
		public MoveWorldPlacementRequirement worldPlacementRequirement = MoveWorldPlacementRequirement.Grounded;
	}
}
