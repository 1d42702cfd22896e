/*
 * Sets Unity's global background loading thread priority on entry and finishes immediately.
 */
namespace ZalveLor {
	using HutongGames.PlayMaker;
	using UnityEngine;

	public class SetBackgroundLoadingPriority: PlayerStateAction {
		public ThreadPriority priority;
		
		public override void OnEnter() {
			Application.backgroundLoadingPriority = priority;
			Finish();
		}
	}
} 
