/*
 * Tracks whether a trash bin is near the player, in one of two modes. In trigger mode, the enter
 * and exit callbacks set sensingTrashBin and SensedTrashBin and raise TrashBinFound or
 * TrashBinLost. In raycast mode those callbacks return at once, and Update sets only
 * sensingTrashBin, judged by object names, without raising events. Refresh and ForceStopSensing
 * clear the state without raising events.
 */
using UnityEngine;
using ZalveLor.CharacterSpecific;
using ZalveLor.NewZalveLor.Scripts.Utilities;
using System;

namespace ZalveLor {

	/// <summary>
	/// Notifies listeners when a TrashBinCtrl enters or leaves its trigger collider.
	/// If useRaycast is true, a ray of rayLenght is cast along the local right
	/// direction instead. Raycast is insensible to layers.
	/// </summary>
	[RequireComponent(typeof(Collider))]
	public class TrashBinSensor : PlayerBehaviour, IRefreshable {
		public TrashBinCtrl SensedTrashBin { get; private set; }
		public bool dontCheckOnExit = false;
		public bool sensingTrashBin = false;
		public bool useRaycast = false;
		public float rayLenght;
		SphereCollider _c;
		Vector3 _rayFwd;

		public event EventHandler<TrashBinFoundEventArgs> TrashBinFound;
		public event EventHandler<TrashBinFoundEventArgs> TrashBinLost;

		void Awake() => _c = GetComponent<SphereCollider>();

		void OnTriggerEnter(Collider other) {
			if (useRaycast)
				return;
			var tbin = other.GetComponent<TrashBinCtrl>();
			if (tbin != null) {
				sensingTrashBin = true;
				SensedTrashBin = tbin;
				if (TrashBinFound != null)
					TrashBinFound(this, new TrashBinFoundEventArgs { trashBin = tbin });
			}
		}

		void OnTriggerExit(Collider other) {
			if (useRaycast)
				return;
			var tbin = other.GetComponent<TrashBinCtrl>();
			// With dontCheckOnExit, any collider leaving clears the state, and TrashBinLost can
			// then carry a null trashBin.
			if (tbin != null || dontCheckOnExit) {
				sensingTrashBin = false;
				SensedTrashBin = null;

				if (TrashBinLost != null)
					TrashBinLost(this, new TrashBinFoundEventArgs { trashBin = tbin });
			}
		}

		void Update() {
			if (useRaycast) {
				_rayFwd = transform.TransformDirection(Vector3.right);
				var hits = Physics.RaycastAll(transform.position, _rayFwd, rayLenght);

				foreach (var hit in hits) {
					// Each hit overwrites the flag, so the last hit in the array decides; with no
					// hits, the previous value is kept. A match is any object whose lowercase name
					// contains "trash".
					sensingTrashBin = hit.collider.gameObject.name.ToLower().Contains("trash");
				}
			}
		}

		public void Refresh() {
			ForceStopSensing();
		}

		public void ForceStopSensing() {
			sensingTrashBin = false;
			SensedTrashBin = null;
		}
	}
}
