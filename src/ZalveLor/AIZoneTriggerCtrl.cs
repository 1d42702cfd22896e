/*
 * Switches AI off for every player currently held by enemiesSensor when playerSensor reports the
 * Mike character found, and back on when it reports Mike lost. Handlers are attached in OnEnable
 * and removed in OnDisable, so a disabled controller stops reacting. Players of any other
 * character are ignored by both handlers.
 */
using ZalveLor.Sensors;
using UnityEngine;

namespace ZalveLor
{
	public class AIZoneTriggerCtrl : BaseBehaviour
	{
		public PlayerSensor playerSensor;
		public PlayerSensor enemiesSensor;

		void OnEnable()
		{
			playerSensor.PlayerFound += OnMainPlayerFound;
			playerSensor.PlayerLost += OnMainPlayerLost;
		}

		void OnDisable()
		{
			playerSensor.PlayerFound -= OnMainPlayerFound;
			playerSensor.PlayerLost -= OnMainPlayerLost;
		}

		void OnMainPlayerFound(object sender, PlayerSensorEventArgs e)
		{
			if (e.player.character != PlayerController.Character.Mike)
				return;

			var players = enemiesSensor.detectedPlayers;
			
			foreach (var player in players) {
				player.EnableAI (false);
			}
		}

		void OnMainPlayerLost(object sender, PlayerSensorEventArgs e)
		{
			if (e.player.character != PlayerController.Character.Mike)
				return;
			
			var players = enemiesSensor.detectedPlayers;

			foreach (var player in players) {
				player.EnableAI (true);
			}
		}



	}
}
