/*
 * Subscribes to the player-found event of every tutorial step in the array each time the behaviour
 * is enabled. The handler returns early for a nonzero player character or a step already marked
 * done.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace ZalveLor
{
	public class TutorialManagerV2 : BaseBehaviour
	{
		private void OnEnable()
		{
			foreach (TutorialStepV2 step in steps)
			{
				InitStep(step);
			}
		}

		private void InitStep(TutorialStepV2 step)
		{
			step.PlayerFound += OnPlayerFound;
		}

		private void OnPlayerFound(object sender, StepEventArgs e)
		{
			TutorialStepV2 tutorialStepV = (TutorialStepV2)sender;
			if (e.playerSensorEventArgs.player.character != 0 || tutorialStepV.done)
			{
				return;
			}
		}

		public TutorialStepV2[] steps;
	}
}
