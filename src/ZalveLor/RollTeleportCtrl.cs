/*
 * Links two PlayerSensor gates as a teleport pair for rolling. When the Blue player is seen by a
 * gate, it is added to the detected list and that gate is recorded as the current one. Each frame,
 * every detected player who is rolling is checked. If the roll type matches rollAllowed and the
 * roll direction is not ruled out, the player is moved to the other gate and its velocity is
 * zeroed. Leaving either gate takes the player off the list and clears the current gate. The
 * current-gate value is shared by all detected players.
 */
using System.Collections.Generic;
using ZalveLor.Sensors;
using UnityEngine;

namespace ZalveLor
{
	public class RollTeleportCtrl : BaseBehaviour
	{
		public RollCtrl.RollGenericType rollAllowed;
		public PlayerSensor gate1;
		public PlayerSensor gate2;

		/// <summary>
		/// null means no gate is current. true means gate 1 was entered last, and false means gate
		/// 2. The most recent found event sets it, and any lost event clears it.
		/// </summary>
		private bool? _currentGateIs1;
		/// <summary>
		/// A player is added once for each found event, so a player seen by both gates appears
		/// twice, and one lost event removes only one of those entries.
		/// </summary>
		private List<PlayerController> _playersDetected = new List<PlayerController>();

		private void OnEnable()
		{
			// If a sensor is missing, an error is logged and nothing is subscribed.
			if (gate1 == null || gate2 == null)
			{
				Debug.LogError(LogTag + "One of the 2 sensors is missing");
				return;
			}
			
			gate1.PlayerFound += OnGate1PlayerFound;
			gate2.PlayerFound += OnGate2PlayerFound;
			gate1.PlayerLost += OnGate1PlayerLost;
			gate2.PlayerLost += OnGate2PlayerLost;
		}

		private void OnDisable()
		{
			if (gate1 == null || gate2 == null)
			{
				Debug.LogError(LogTag + "One of the 2 sensors is missing");
				return;
			}
			
			gate1.PlayerFound -= OnGate1PlayerFound;
			gate2.PlayerFound -= OnGate2PlayerFound;
			gate1.PlayerLost -= OnGate1PlayerLost;
			gate2.PlayerLost -= OnGate2PlayerLost;
		}

		private void Update()
		{
			foreach (PlayerController p in _playersDetected)
			{
				if (p.IsRolling)
				{
					// The roll type is read from the Rolling component, which selects the overload
					// that takes RollCtrl.RollType.
					Rolling r = p.GetComponent<Rolling>();
					CheckTeleport(p, r.rollType, p.RollDirection);
				}
			}
		}
		
		private void OnDrawGizmos()
		{
			if (gate1 == null || gate2 == null) return;
			
			Gizmos.color = Color.green;
			Gizmos.DrawLine(gate1.transform.position, gate2.transform.position);
		}

		private void OnGate1PlayerFound(object sender, PlayerSensorEventArgs e)
		{
			CheckPlayerFound(e.player, true);
		}

		private void OnGate2PlayerFound(object sender, PlayerSensorEventArgs e)
		{
			CheckPlayerFound(e.player, false);
		}
		
		private void OnGate1PlayerLost(object sender, PlayerSensorEventArgs e)
		{
			CheckPlayerLost(e.player);
		}

		private void OnGate2PlayerLost(object sender, PlayerSensorEventArgs e)
		{
			CheckPlayerLost(e.player);
		}

		private void OnRollPerformed(object sender, RollCtrl.RollPerformedEventArgs e)
		{
			PlayerController p = ((RollCtrl) sender).PlayerCtrl;
			CheckTeleport(p, e.type, e.direction);
		}

		private void CheckPlayerFound(PlayerController player, bool isGate1)
		{
			// Players other than Blue are ignored by both the list and the current gate.
			if (player.character != PlayerController.Character.Blue) return;
			_playersDetected.Add(player);
			_currentGateIs1 = isGate1;
		}

		private void CheckPlayerLost(PlayerController player)
		{
			if (player.character != PlayerController.Character.Blue) return;
			_playersDetected.Remove(player);
			_currentGateIs1 = null;
		}

		private void CheckTeleport(PlayerController p, RollCtrl.RollGenericType type, Vector3 direction)
		{
			// This overload compares the generic roll type with rollAllowed directly.
			bool rollIsAllowed = type == rollAllowed;
			if (!rollIsAllowed) return;
			
			if (_currentGateIs1 == null) return;
			// The target is the gate opposite the one entered last.
			GameObject nextGate = _currentGateIs1.Value ? gate2.gameObject : gate1.gameObject;
			
			if (rollAllowed == RollCtrl.RollGenericType.Horizontal)
			{
				// A left roll is ignored when Utilities.Object.OnTheRight holds for the next gate
				// and the player, and a right roll when OnTheLeft holds. These are exact equality
				// checks, so any other direction does not return here and the player teleports.
				if (direction == Vector3.left && Utilities.Object.OnTheRight(nextGate.transform, p.transform)) return;
				if (direction == Vector3.right && Utilities.Object.OnTheLeft(nextGate.transform, p.transform)) return;
			}
			else
			{
				// For vertical rolls the direction is compared with forward and back along z, and
				// Downwards and Upwards decide which rolls are ignored.
				if (direction == Vector3.forward && Utilities.Object.Downwards(nextGate.transform, p.transform)) return;
				if (direction == -Vector3.forward && Utilities.Object.Upwards(nextGate.transform, p.transform)) return;
			}
			
			p.SetPosition(nextGate.transform);
			// Zeroing the velocity stops the roll's momentum from carrying on after the jump.
			p.rigidbody.velocity = Vector3.zero;
		}

		private void CheckTeleport(PlayerController p, RollCtrl.RollType type, Vector3 direction)
		{
			// Left and Right rolls count only when rollAllowed is Horizontal, and Vertical rolls
			// only when it is Vertical. For example, RollType.Left with Vertical allowed gives
			// false, and the method returns.
			bool rollIsAllowed = (type == RollCtrl.RollType.Left || type == RollCtrl.RollType.Right) && rollAllowed == RollCtrl.RollGenericType.Horizontal
                                                                                                      || (type == RollCtrl.RollType.Vertical) && rollAllowed == RollCtrl.RollGenericType.Vertical;
			if (!rollIsAllowed) return;
			
			if (_currentGateIs1 == null) return;
			GameObject nextGate = _currentGateIs1.Value ? gate2.gameObject : gate1.gameObject;
			
			if (rollAllowed == RollCtrl.RollGenericType.Horizontal)
			{
				if (direction == Vector3.left && Utilities.Object.OnTheRight(nextGate.transform, p.transform)) return;
				if (direction == Vector3.right && Utilities.Object.OnTheLeft(nextGate.transform, p.transform)) return;
			}
			else
			{
				if (direction == Vector3.forward && Utilities.Object.Downwards(nextGate.transform, p.transform)) return;
				if (direction == -Vector3.forward && Utilities.Object.Upwards(nextGate.transform, p.transform)) return;
			}
			
			// This is called before SetPosition, so it runs while the player is still where it was
			// before the teleport. Only this overload calls it.
			p.ShowSkeletonGhost();
			p.SetPosition(nextGate.transform);
			p.rigidbody.velocity = Vector3.zero;
		}
	}
}
