/*
 * Shows its Image while the WorldManager reports a level loading and hides it when loading ends,
 * by switching the image's alpha between 1 and 0.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ZalveLor
{
	public class UILoadingIndicatorCtrl : BaseBehaviour
	{
		private Image _sr;
		private WorldManager _wm;

		private void Awake()
		{
			_sr = GetComponent<Image>();
			
			SetAlpha(0);
		}

		private void OnEnable()
		{
			// The WorldManager is looked up on every enable, and OnDisable unsubscribes from the
			// one found last.
			_wm = FindObjectOfType<WorldManager>();
			_wm.LevelLoadingStarted += OnLevelLoadingStarted;
			_wm.LevelLoadingEnded += OnLevelLoadingEnded;
		}
		private void OnDisable()
		{
			_wm.LevelLoadingStarted -= OnLevelLoadingStarted;
			_wm.LevelLoadingEnded -= OnLevelLoadingEnded;
		}
		
		private void OnLevelLoadingStarted(object sender, WorldManager.LevelLoadingEventArgs e)
		{
			SetAlpha(1);
		}
		private void OnLevelLoadingEnded(object sender, WorldManager.LevelLoadingEventArgs e)
		{
			SetAlpha(0);
		}

		private void SetAlpha(float alpha)
		{
			Color c = _sr.color;
			// Clamping keeps any value inside 0 to 1.
			c.a = Mathf.Clamp(alpha, 0, 1);
			_sr.color = c;
		}
	}
}
