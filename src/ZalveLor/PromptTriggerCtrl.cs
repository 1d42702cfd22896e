/*
 * Shows a prompt while the Rhino character is inside the PlayerSensor area, and when Punch is
 * pressed then, fires every configured prop, gate, cutscene sequence and optional level load
 * before destroying itself. Other characters entering or leaving are ignored. With freezePlayer
 * set, player input is disabled on entry and enabled on exit; DoTrigger re-enables it in every
 * case.
 */
using ZalveLor.Sensors;
using UnityEngine;

namespace ZalveLor
{
	[RequireComponent(typeof(PlayerSensor))]
	public class PromptTriggerCtrl : BaseBehaviour
	{
		[Header("Interaction")]
		public bool freezePlayer;

		[Header("On Trigger")] 
		public Level levelToLoad;
		public CutscenesSequenceCtrl[] sequencesToTrigger;
		public SpawnWavesManager.GateStateTrigger[] gatesToTrigger;
		public PropCtrl[] propsToTrigger;
		
		private PlayerSensor _ps;
		private PlayerController _pc;
		private WorldManager _wm;
		private PlayersManager _pm;

		private void Awake()
		{
			_ps = GetComponent<PlayerSensor>();
			_wm = FindObjectOfType<WorldManager>();
			_pm = FindObjectOfType<PlayersManager>();
			
			ShowPrompt(false);
		}

		private void OnEnable()
		{
			_ps.PlayerFound += OnPlayerFound;
			_ps.PlayerLost += OnPlayerLost;
		}

		private void OnDisable()
		{
			_ps.PlayerFound -= OnPlayerFound;
			_ps.PlayerLost -= OnPlayerLost;
		}

		private void Update()
		{
			// _pc is set only between the Rhino's entry and exit, so Punch pressed at any other
			// time does nothing.
			if(_pc != null && InputManager.GetInputDown(InputManager.InputAction.Punch))
				DoTrigger();
		}

		private void OnPlayerFound(object sender, PlayerSensorEventArgs e)
		{
			if (e.player.character != PlayerController.Character.Rhino)
				return;

			if(freezePlayer)
				_pm.EnablePlayersInput(false);
			
			_pc = e.player;
			
			ShowPrompt(true);
		}

		private void OnPlayerLost(object sender, PlayerSensorEventArgs e)
		{
			if (e.player.character != PlayerController.Character.Rhino)
				return;
			
			if(freezePlayer)
				_pm.EnablePlayersInput(true);
			
			_pc = null;
			
			ShowPrompt(false);
		}

		private void ShowPrompt(bool show)
		{
			Utilities.EnableRenderers(gameObject, show);
		}

		private void DoTrigger()
		{
			foreach (PropCtrl p in propsToTrigger)
			{
				p.ActivateProp();
			}
			
			foreach (SpawnWavesManager.GateStateTrigger g in gatesToTrigger)
			{
				if(g.targetState == GateCtrl.BinaryPropState.Open)
					g.gate.OpenDoor(false);
				else
					g.gate.CloseDoor(false);
			}
			
			foreach (CutscenesSequenceCtrl c in sequencesToTrigger)
			{
				c.PlayCutscenes();
			}

			if (levelToLoad != null)
			{
				_wm.LoadLevelAsync(levelToLoad, string.Empty);
			}

			_pm.EnablePlayersInput(true);
			
			// Destroying the object runs OnDisable, which unsubscribes from the sensor, so the
			// trigger fires at most once.
			Destroy(gameObject);
		}
	}
}
