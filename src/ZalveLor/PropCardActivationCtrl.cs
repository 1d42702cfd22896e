/*
 * Enables a target prop, or enables and activates it, when the Player character enters the trigger
 * area. Each trigger plays a sound and turns the indicator on. The indicator light mirrors
 * ActivatorEnabled, which Start sets from startEnabled.
 */
using DarkTonic.MasterAudio;
using ZalveLor.Sensors;
using UnityEngine;

namespace ZalveLor
{
	public class PropCardActivationCtrl : PropActivationCtrl
	{
		public PlayerSensor triggerArea;
		public PropCtrl targetProp;
		public PropActivationType activationType;
		public Light lightIndicator;
		public AudioClip activationSound;
		public bool startEnabled;

		private bool _activatorEnabled;

		/// <summary>
		/// Setting this also switches the indicator light, keeping the two in step.
		/// </summary>
		public bool ActivatorEnabled
		{
			get { return _activatorEnabled; }
			set
			{
				_activatorEnabled = value;
				lightIndicator.enabled = _activatorEnabled;
			}
		}

		void OnEnable()
		{
			triggerArea.PlayerFound += OnTriggerAreaPlayerFound;
		}

		void OnDisable()
		{
			triggerArea.PlayerFound -= OnTriggerAreaPlayerFound;
		}

		void Start()
		{
			ActivatorEnabled = startEnabled;
		}

		void OnTriggerAreaPlayerFound(object sender, PlayerSensorEventArgs e)
		{
			// Any character other than Player is ignored.
			if (e.player.character != PlayerController.Character.Player)
				return;

			if (activationType == PropActivationType.Enable)
				targetProp.EnableProp();
			else
			{
				// EnableProp comes first because PressCtrl.ActivateProp does nothing while the
				// prop is disabled.
				targetProp.EnableProp();
				targetProp.ActivateProp();
			}

			AudioManager.Instance.Play(activationSound);
			ActivatorEnabled = true;
		}
	}
}
