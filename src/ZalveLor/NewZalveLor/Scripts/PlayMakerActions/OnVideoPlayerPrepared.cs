/*
 * Sends preparedEvent when the assigned VideoPlayer finishes preparing, listening to
 * prepareCompleted only while the state is active. A missing player is logged and the action
 * finishes.
 */
using HutongGames.PlayMaker;
using UnityEngine;
using UnityEngine.Video;

namespace ZalveLor.NewZalveLor.Scripts.PlayMakerActions
{
	public class OnVideoPlayerPrepared : FsmStateAction
	{
		public VideoPlayer videoPlayer;

		public FsmEvent preparedEvent;

		public override void OnEnter()
		{
			if (videoPlayer == null)
			{
				Debug.LogError("Video player is null");
				Finish();
			}
			else
			{
				videoPlayer.prepareCompleted += VideoPlayerOnPrepareCompleted;
			}
		}

		public override void OnExit()
		{
			videoPlayer.prepareCompleted -= VideoPlayerOnPrepareCompleted;
		}

		private void VideoPlayerOnPrepareCompleted(VideoPlayer source)
		{
			Fsm.Event(preparedEvent);
		}
	}
}
