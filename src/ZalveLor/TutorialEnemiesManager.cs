/*
 * Listens for the tutorial's step-ended event. For steps flagged to kill their enemy, it waits the
 * step's delay, then spawns disappear particles at the enemy, zeroes its life and deactivates it.
 * TutorialStep holds each step's settings and progress flags, and TutorialEventArgs carries the
 * step and player with the event. Awake must find the TutorialManager before OnEnable subscribes.
 */
using System;
using UnityEngine;
using System.Collections;

namespace ZalveLor
{
	public class TutorialEnemiesManager : BaseBehaviour
	{
		public GameObject disappearParticles;

		TutorialManager _tutorialManager;

		void Awake()
		{
			_tutorialManager = FindObjectOfType<TutorialManager>();
		}

		void OnEnable()
		{
			// Pairing this with OnDisable keeps the handler registered only while the component is
			// active.
			_tutorialManager.StepEnded += OnStepEnded;
		}

		void OnDisable()
		{
			_tutorialManager.StepEnded -= OnStepEnded;
		}

		void OnStepEnded(object sender, TutorialEventArgs e)
		{
			if (!e.step.killEnemyAfter || e.step.enemy == null)
				return;

			StartCoroutine(KillEnemyDelayed(e.step));
		}

		IEnumerator KillEnemyDelayed(TutorialStep step)
		{
			// A realtime wait ignores Time.timeScale, so the delay still runs during slow motion
			// or a frozen step.
			yield return new WaitForSecondsRealtime(step.killDelay);

			// The enemy may be destroyed during the wait, so it is checked again.
			if (step.enemy == null)
				yield break;

			var p = PoolManager.instantiate(disappearParticles, true, "Everything");
			p.transform.position = step.enemy.transform.position;
			step.enemy.life = 0f;
			step.enemy.gameObject.SetActive(false);
		}
	}

	[Serializable]
	public class TutorialStep
	{
		public StepMoveName move;
		public string[] buttonIds;
		public bool killEnemyAfter;
		public float killDelay;
		public string promptName;
		public string uiName;
		[TextArea]
		public string uiText;

		public PlayerController enemy;
		public float delay;

		public Sensors.PlayerSensor sensor;
		public bool done;
		public bool moveDone;
	}

	public class TutorialEventArgs : EventArgs
	{
		public PlayerController player;
		public TutorialStep step;
	}
}
