/*
 * Switches Unity's global time scale between normal speed and a slow-down factor each time the
 * public trigger flag changes value, a change that Update detects by comparing it against
 * _lastTrigger. SlowMotion and DisableSlowMotion only set these flags, so the actual switch
 * happens on the next Update. SetTimeScale keeps the physics step proportional to the time scale.
 */
using UnityEngine;
using System.Collections;

namespace ZalveLor
{
	public class TimeManager : BaseBehaviour // https://answers.unity.com/questions/419925/deltatime-freeze.html
	{
		public bool trigger;
		public float stepLength = 0.05f;

		private float _slowDownFactor = 0.05f;
		private float _baseFixedDeltaTime;
		private Coroutine _stepUpdater;
		private bool _lastTrigger;
		private float _duration;
		private bool _slow;
		private bool _stopped;

		public bool SlowMotionActive { get; private set; }

		private void Start()
		{
			SlowMotionActive = false;
			_slow = false;
			_stopped = false;
			_baseFixedDeltaTime = Time.fixedDeltaTime;
		}

		private bool Triggered()
		{
			// Any difference counts, so each flip of trigger causes exactly one toggle.
			return _lastTrigger != trigger;
		}

		private void Update()
		{
			if (Triggered())
			{
				// Read before _slow flips, so it reports the state being entered.
				SlowMotionActive = !_slow;

				_lastTrigger = trigger;

				if (_stopped)
				{
					_stopped = false;

					// Cancelling the pending step keeps DoStep from later forcing the scale back
					// to 0.
					if(_stepUpdater != null)
					{
						StopCoroutine(_stepUpdater);
						_stepUpdater = null;
					}
				}

				_slow = !_slow;

				SetTimeScale(_slow ? _slowDownFactor : 1);
			}
		}

		private IEnumerator DoStep()
		{
			SetTimeScale(1);

			// WaitForSeconds counts scaled time, which is why the scale is set to 1 first.
			yield return new WaitForSeconds(stepLength);

			SetTimeScale(0);

			_stepUpdater = null;
		}

		private void SetTimeScale(float timeScale)
		{
			Time.timeScale = timeScale;
			// For example, a base of 0.02 at factor 0.05 gives 0.001, so physics runs as many
			// steps per real second as at normal speed.
			Time.fixedDeltaTime = _baseFixedDeltaTime * Time.timeScale;
		}

		public void SlowMotion(SlowMotionData slowMotionData)
		{
			_duration = slowMotionData.duration;
			_slowDownFactor = slowMotionData.slowDownFactor;
			// Forcing _lastTrigger false and trigger true makes the next Update see a change; with
			// _slow reset first, that change always switches slow motion on.
			_slow = false;
			_lastTrigger = false;
			trigger = true;

			if (slowMotionData.autoStop)
				StartCoroutine(StopSlowMotion());
		}

		public void DisableSlowMotion()
		{
			// The flipped trigger makes the next Update turn _slow false and restore scale 1.
			_slow = true;
			_lastTrigger = true;
			trigger = false;
		    SlowMotionActive = false;
		}

		private IEnumerator StopSlowMotion()
		{
			// This is scaled time, so 1 second at factor 0.05 lasts about 20 real seconds.
			yield return new WaitForSeconds(_duration);
			Debug.Log(LogTag + "Slowmo end");
			DisableSlowMotion();
		}

		static int _disableCounter=0;
	}
}
