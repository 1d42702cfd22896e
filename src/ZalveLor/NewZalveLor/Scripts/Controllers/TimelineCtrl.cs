/*
 * Watches the sibling PlayableDirector and, once its time reaches its duration, raises
 * TimelineEnded with null args, logs, and removes itself.
 */
using System;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;

namespace ZalveLor.NewZalveLor.Scripts.Controllers
{
	[RequireComponent(typeof(PlayableDirector))]
	public class TimelineCtrl : BaseBehaviour
	{
		public event EventHandler TimelineEnded;

		private PlayableDirector _playableDirector;

		private void Awake()
		{
			_playableDirector = GetComponent<PlayableDirector>();
		}

		private void Update()
		{
			// Destroying only this component after the event stops it from firing again on later
			// frames.
			if(_playableDirector.time < _playableDirector.duration)
				return;

			if (TimelineEnded != null)
				TimelineEnded(this, null);

			Debug.Log(LogTag + "timeline ended");

			Destroy(this);
		}
	}
}
