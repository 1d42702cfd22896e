/*
 * Plays a trailer video on the menu after the player has been idle for idleTimeBeforeVideo
 * real-time seconds. While the video is not playing, any held key restarts the countdown and
 * raises VideoDelayed. While it plays, the Pause input stops it, hides the RawImage and raises
 * VideoStopped. OnGameLoading stops the countdown and disables the component so Update no longer
 * reacts to input.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

namespace ZalveLor
{
	[RequireComponent(typeof(VideoPlayer))]
	public class UIMenuTrailerCtrl : BaseBehaviour
	{
		public float idleTimeBeforeVideo;

		public event EventHandler VideoStarted;
		public event EventHandler VideoStopped;
		public event EventHandler VideoDelayed;

		private VideoPlayer _videoPlayer;
		private Coroutine _videoStarter;
		private List<LoadGameAction> _loadGameActions;
		private TitleMenuCtrl _titleMenuCtrl;
		private RawImage _rawImage;
		private bool _gameLoading;

		private void Awake()
		{
			_videoPlayer = GetComponent<VideoPlayer>();
			// The countdown starts in Awake, and Prepare begins loading the clip in advance so
			// Play can start it without waiting.
			_videoStarter = StartCoroutine(StartVideoDelayed());
			_loadGameActions = FindObjectsOfType<LoadGameAction>().ToList();
			_titleMenuCtrl = FindObjectOfType<TitleMenuCtrl>();
			_rawImage = GetComponent<RawImage>();
			_videoPlayer.Prepare();
		}

		private void OnEnable()
		{
			// The image stays hidden until the countdown ends, so no video frame appears before
			// playback.
			_rawImage.enabled = false;
		}

		private void OnDisable()
		{
		}

		private void OnGameLoading(object sender, EventArgs e)
		{
			if (_videoStarter != null)
				StopCoroutine(_videoStarter);

			_gameLoading = true;
			enabled = false;
		}

		private IEnumerator StartVideoDelayed()
		{
			// The flag is checked only when the coroutine starts; a wait already in progress is
			// ended by OnGameLoading stopping the coroutine.
			if (_gameLoading)
				yield break;

			// Real-time waiting is not affected by Time.timeScale.
			yield return new WaitForSecondsRealtime(idleTimeBeforeVideo);

			_rawImage.enabled = true;
			_videoPlayer.Play();
			if (VideoStarted != null)
				VideoStarted(this, EventArgs.Empty);
		}

		private void Update()
		{
			if (_videoPlayer.isPlaying)
			{
				if (InputManager.GetInputDown(InputManager.InputAction.Pause))
				{
					_videoPlayer.Stop();
					_rawImage.enabled = false;
					if (VideoStopped != null)
						VideoStopped(this, EventArgs.Empty);
				}
			}
			else
			{
				// Input.anyKey is true on every frame a key is held, so holding a key keeps
				// restarting the countdown. After a stopped video, _videoStarter still refers to
				// the finished coroutine, so the next key press starts a new countdown.
				if (Input.anyKey && _videoStarter != null)
				{
					StopCoroutine(_videoStarter);
					_videoStarter = StartCoroutine(StartVideoDelayed());
					if (VideoDelayed != null)
						VideoDelayed(this, EventArgs.Empty);
				}
			}
		}
	}
}
