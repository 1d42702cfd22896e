/*
 * On entry, decides whether the parry tutorial should start: the player must be a SheepCtrl whose
 * version offers "Parry", the save must not mark it done, and the nearest Rhino must face the
 * player up close. On success the done flag is saved, so it triggers only once.
 */
using ZalveLor;
using ZalveLor.SaveGame;
using UnityEngine;
using HutongGames.PlayMaker;
using System.Linq;
using ZalveLor.CharacterSpecific;

namespace ZalveLor
{
	public class CanDoParryTutorial : PlayerStateAction
	{

		public FsmEvent can;
		public FsmEvent cannot;

		private EnemyCtrl _sc;
		private bool _parryTutorialDone;

		public CanDoParryTutorial () {}

		public override void OnEnter ()
		{
			_sc = playerCtrl.GetComponent<SheepCtrl>();
			// These early returns send no event and do not finish, so the state stays waiting.
			if ( _sc == null ) { return; }

			if ( _sc.version == null ) { return; }
			if ( _sc.version.availableTutorials == null ) { return; }

			_parryTutorialDone = SaveGameManager.LoadIdentifier<bool>( SaveGameIdentifier.G_Tutorial_Parry_Done, false );
			PlayerController rhino = Utilities.GetClosestCharacter( playerCtrl.gameObject, PlayerController.Character.Rhino );

			// True only when the two face each other: player at x 0 facing right with the rhino at
			// x 2 facing left qualifies.
			bool isInFront = (rhino.transform.position.x > playerCtrl.transform.position.x && playerCtrl.facingRight && !rhino.facingRight) ||
							(rhino.transform.position.x < playerCtrl.transform.position.x && !playerCtrl.facingRight && rhino.facingRight);
			
			float xDistance = Mathf.Abs(rhino.transform.position.x - playerCtrl.transform.position.x);
			float zDistance = Mathf.Abs(rhino.transform.position.z - playerCtrl.transform.position.z);

			// The rhino must be within 3 units on x and 0.6 on z, and both characters must be
			// grounded.
			if ( isInFront && _sc.version.availableTutorials.Contains("Parry") && !_parryTutorialDone && rhino.grounded && playerCtrl.grounded && xDistance < 3f && zDistance < 0.6)
			{
				// The flag is saved before the event, so the tutorial is not offered again.
				SaveGameManager.SaveIdentifier ( SaveGameIdentifier.G_Tutorial_Parry_Done, true );
				Fsm.Event (can);
				Finish ();
			}
			else
			{
				Fsm.Event (cannot);
				Finish ();
			}

		}

	}
}
