using UnityEngine;

namespace ZalveLor
{
	/// <summary>
	/// Control panel data manager class script. Used to manage the control panel linked gameobjects.
	/// </summary>
	public class ControlPanelDataManager : Singleton<ControlPanelDataManager>
	{
		/// <summary>
		/// The "cable-car" prefab.
		/// </summary>
		public GameObject		funicolarRailwayPrefab;

		/// <summary>
		/// The "press" prefab.
		/// </summary>
		public GameObject		pressPrefab;

		/// <summary>
		/// The "gate" prefab.
		/// </summary>
		public GameObject		gatePrefab;

		/// <summary>
		/// The "spawn point" prefab.
		/// </summary>
		public GameObject		spawnPointPrefab;

		/// <summary>
		/// The "level portal" prefab.
		/// </summary>
		public GameObject		levelPortalPrefab;

		/// <summary>
		/// The Enemytype prefabs.
		/// </summary>
		public GameObject[]		enemies;

		/// <summary>
		/// Gets or sets the instance of the control panel data manager.
		/// </summary>

		public static ControlPanelDataManager Instance
		{
			get
			{
				// The cast assumes mInstance holds this type. A different type throws
				// InvalidCastException.
				return (ControlPanelDataManager)mInstance;
			}

			set
			{
				mInstance = value;
			}
		}

		/// <summary>
		/// Awake is called when the script instance is being loaded.
		/// </summary>
		void Awake()
		{
		}
	}
}
