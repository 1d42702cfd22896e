/*
 * Shows the player's life bar whenever the parent PlayerController reports a life change, then
 * hides it after secondsToDisappear. The bar starts hidden, and each new change restarts the
 * countdown.
 */
using System.Collections;
using UnityEngine;

namespace ZalveLor
{
	public class UITemporaryLifebarCtrl : MonoBehaviour
	{
		public GameObject lifeBarParent;
		public float secondsToDisappear;

		private PlayerController _player;
		private Coroutine _disappearer;

		private void Awake()
		{
			_player = GetComponentInParent<PlayerController>();

			if (_player == null)
				Debug.Log("UITemporaryLifebarCtrl - player controller not found");

			lifeBarParent.SetActive(false);
		}

		private void OnEnable()
		{
			_player.LifeChanged += OnLifeChanged;
		}

		private void OnDisable()
		{
			_player.LifeChanged -= OnLifeChanged;
		}

		private void OnLifeChanged(object sender, LifeChangedEventArgs e)
		{
			lifeBarParent.SetActive(true);

			// Stopping the previous countdown keeps only one running: with 3 seconds, changes at 0
			// s and 2 s hide the bar at 5 s.
			if (_disappearer != null)
				StopCoroutine(_disappearer);

			_disappearer = StartCoroutine(MakeBarDisappear());
		}

		private IEnumerator MakeBarDisappear()
		{
			// This uses scaled time, so the bar stays up while Time.timeScale is zero.
			yield return new WaitForSeconds(secondsToDisappear);

			lifeBarParent.SetActive(false);
		}
	}
}
