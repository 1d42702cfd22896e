/*
 * Raises ParryPerformed when the Tech input is pressed and released quickly, once parrying is
 * unlocked by a saved flag. The flag is loaded on enable and also set whenever SaveGameManager
 * saves that identifier.
 */
using ZalveLor.SaveGame;
using System;
using UnityEngine;

namespace ZalveLor
{
	public class ParryCtrl : PlayerBehaviour
	{
		public float maxTimeToRelease;
		
		private float _pressTime;
		private float _releaseTime; // Just to check if the user released
		private bool _canCheckUp;
		
		public bool ParryAvailable { get; set; }
		
		public class ParryPerformedArgs : EventArgs
		{
		}
		
		public event EventHandler<ParryPerformedArgs> ParryPerformed;

		void Reset()
		{
			// Default release window of 0.15 s.
			this.maxTimeToRelease = 0.15F;
		}
		
		void OnEnable()
		{
			ParryAvailable = SaveGameManager.LoadIdentifier<bool>(SaveGameIdentifier.G_Rhino_Transformed, false, string.Empty);
			SaveGameManager.BooleanIdSaved += OnBooleanIdSaved;
		}
		
		void OnDisable()
		{
			SaveGameManager.BooleanIdSaved -= OnBooleanIdSaved;
		}

		private void OnBooleanIdSaved(BoolIdSavedEventArgs arg)
		{
			if (arg.id == SaveGameIdentifier.G_Rhino_Transformed) {
				// Any save of this identifier unlocks parrying, whatever value is saved.
				ParryAvailable = true;
			}
		}

		void Start()
		{
			// Starts disarmed so a release with no recorded press is ignored.
			this._canCheckUp = false;
		}
		
		void Update()
		{
			if (!ParryAvailable)
				return;
			
			var techD = InputManager.GetInputDown (PlayerCtrl.SpecificInputCtrl.inputSource, InputManager.InputAction.Tech);
			var techU = InputManager.GetInputUp (PlayerCtrl.SpecificInputCtrl.inputSource   , InputManager.InputAction.Tech);
			
			if (techD) {
				this._pressTime = Utilities.GetCurrentGameTime ();
				this._canCheckUp = true;
			}
			
			if (techU && this._canCheckUp) {
				this._releaseTime = Utilities.GetElapsedTimeSince (this._pressTime);
				// Example: a press at 10.00 and release at 10.12 gives 0.12, within 0.15, so a
				// parry fires; a release at 10.20 gives none.
				if (this._releaseTime <= this.maxTimeToRelease)
					if (this.ParryPerformed != null)
						this.ParryPerformed (this, new ParryPerformedArgs ());
			}
		}
	}
}
