/*
 * When the target SpawnWavesManager reports that its waves ended, activates the shop object and
 * the listed objects, then deactivates the other list.
 */
using System;
using ZalveLor;
using UnityEngine;

namespace ZalveLor
{
	public class StileWaveShopEnableCtrl : BaseBehaviour
	{
		public SpawnWavesManager targetWave;
		public ShopTriggerCtrl shop;
		public GameObject[] shopObjectsToActivate;
		public GameObject[] shopObjectsToDeactivate;
		
		private void OnEnable()
		{
			targetWave.WavesEnded += OnWavesEnded;
		}
		private void OnDisable()
		{
			targetWave.WavesEnded -= OnWavesEnded;
		}
		
		private void OnWavesEnded(object sender, EventArgs e)
		{
			shop.gameObject.SetActive(true);

			foreach (GameObject go in shopObjectsToActivate)
			{
				go.SetActive(true);
			}
			// Deactivation runs after activation, so an object placed in both arrays ends
			// inactive.
			foreach (GameObject go in shopObjectsToDeactivate)
			{
				go.SetActive(false);
			}
		}
	}
}
