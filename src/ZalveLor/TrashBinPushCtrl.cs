/*
 * Marks an object for TrashBinPusherSensor to detect, and subscribes to its own TrashBinSensor's
 * found event while enabled.
 */
using ZalveLor;
using UnityEngine;

namespace ZalveLor
{
	[RequireComponent(typeof(TrashBinSensor))]
	public class TrashBinPushCtrl : BaseBehaviour 
	{
		private TrashBinSensor _tbs;

		void Awake () 
		{
			_tbs = GetComponent<TrashBinSensor>();
		}

		void OnEnable()
		{
			_tbs.TrashBinFound += OnTrashBinFound;
		}

		void OnDisable()
		{
			_tbs.TrashBinFound -= OnTrashBinFound;
		}

		void OnTrashBinFound(object sender, TrashBinFoundEventArgs e)
		{
		}
	}
}
