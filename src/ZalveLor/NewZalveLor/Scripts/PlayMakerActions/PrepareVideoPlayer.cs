using HutongGames.PlayMaker;
using UnityEngine;
using UnityEngine.Video;

namespace ZalveLor.NewZalveLor.Scripts.PlayMakerActions
{
	public class PrepareVideoPlayer : FsmStateAction
	{
		public VideoPlayer videoPlayer;
		public PreparePhase phase;

		public override void OnEnter()
		{
			// check the player this action will be applied to
			if (videoPlayer == null)
			{
				Debug.LogError("Video player is null.");
				Finish();
				return;
			}

			// Prepare only in the phase chosen, enter or exit.
			if (phase == PreparePhase.OnEnter) videoPlayer.Prepare();
		}

		public override void OnExit()
		{
			// check the player this action will be applied to
			if (videoPlayer == null)
			{
				Debug.LogError("Video player is null.");
				Finish();
				return;
			}

			if (phase == PreparePhase.OnExit) videoPlayer.Prepare();
		}

		public enum PreparePhase
		{
			OnEnter,
			OnExit
		}
	}
}
