/*
 * Lets the player spend full wine bottles to restore life, and tracks the full and empty bottle
 * counts. OnEnable loads both counts from SaveGameManager. Update calls Heal when the Heal input
 * is pressed while input is allowed and life is below max. Heal turns one full bottle into an
 * empty one, adds a fraction of max life, saves, raises DrinkingWine and BottlesListChanged, then
 * blocks drinking for healCooldown seconds. AddBottle and RefillBottle change the counts after
 * pickups and refills and persist them only when asked.
 */
using UnityEngine;
using UnityEngine.Serialization;
using System.Collections;
using System;
using System.Collections.Generic;
using ZalveLor.SaveGame;

namespace ZalveLor
{
	/// <summary>
	/// The sole responsability of this class is to heal the player with the heal item.
	/// </summary>
	public class HealCtrl : PlayerBehaviour
	{
		
		/// <summary>
		/// Fraction of maxLife restored per bottle; e.g. 0.25 with maxLife 120 restores 30.
		/// </summary>
		[Range(0, 1)]
		public float healHpPercent;
		
		/// <summary>
		/// The cooldown in seconds after consuming wine to needing pressing the
		/// healing input button again.
		/// </summary>
		public float healCooldown;
		public AudioClip bottlePickupSound;

		public class BottlesListChangedEventArgs : EventArgs
		{
			public int oldTotalBottles;
			public int newTotalBottles;

			/// <summary>
			/// Strictly greater, so drinking or refilling, which keep the total, count as no gain.
			/// </summary>
			public bool IsGain ()
			{
				return newTotalBottles > oldTotalBottles;
			}
		}
		
		public int FullBottles { get; set; }
		public int EmptyBottles { get; set; }

		public event EventHandler<LifeChangedEventArgs> DrinkingWine;
		public event EventHandler<BottlesListChangedEventArgs> BottlesListChanged;
		public event EventHandler BottlesFinished;
		
		private bool _canDrinkWine;
		private Coroutine _bottleSaver;
		private Coroutine _lifeSaver;
		
		private CollectableItemsManager _cm;
		private SoundFXManager _sfxm;
		
		private const float BOTTLE_LIFE_INCREASE_PERCENT = 0.2F;

		void Awake ()
		{
			_cm = FindObjectOfType<CollectableItemsManager> ();
			_sfxm = FindObjectOfType<SoundFXManager> ();
			
			_canDrinkWine = true;
		}
		
		void OnEnable ()
		{
			// Missing save entries default to 0 bottles.
			EmptyBottles = SaveGameManager.LoadIdentifier<int> (SaveGameIdentifier.G_Rhino_Bottles_Empty, 0, string.Empty);
			FullBottles = SaveGameManager.LoadIdentifier<int> (SaveGameIdentifier.G_Rhino_Bottles_Full, 0, string.Empty);
			
			var totalBottles = this.EmptyBottles + this.FullBottles;
			
			// Old and new totals are equal, so listeners refresh without seeing a gain.
			NotifyBottlesChanged (totalBottles, totalBottles);
		}
		
		void Update ()
		{
			if (PlayerCtrl.inputCtrl.getInputDown (InputManager.InputAction.Heal)) {
				if (!PlayerCtrl.inputCtrl.enabled)
					return;

				if (!PlayerCtrl.SpecificInputCtrl.CanGetInput)
					return;

				if (PlayerCtrl.life >= PlayerCtrl.maxLife)
					return;

				Heal ();
			}
		}

		private bool IsBottleEmpty (LifeBottleCtrl b)
		{
			return b.isEmpty;
		}

		/// <summary>
		/// Heals the player with one bottle of wine if possible.
		/// </summary>
		public void Heal ()
		{
			// During the cooldown the call is ignored silently, without raising BottlesFinished.
			if (!this._canDrinkWine)
				return;

			// BottlesFinished fires on every attempt with no full bottle left, and no state
			// changes.
			if (this.FullBottles <= 0) {
				this.NotifyBottlesEnded ();
				return;
			}

			var oldTotalBottles = this.EmptyBottles + this.FullBottles;
			this.EmptyBottles++;
			this.FullBottles--;
			// Unlike pickups and refills, drinking always saves the new counts straight away.
			this.SaveBottles ();
			
			// Heal the player
			var healAmount = PlayerCtrl.maxLife * healHpPercent;
			PlayerCtrl.life += healAmount;
			
			// loss carries the healed amount here, with isGain marking it as a gain.
			if (this.DrinkingWine != null)
				this.DrinkingWine (this, new LifeChangedEventArgs {
					isGain = true,
					loss = healAmount,
					player = this.PlayerCtrl
				});
			
			// Notify the changes
			this.NotifyBottlesChanged (oldTotalBottles, this.FullBottles + this.EmptyBottles);

			// Life is persisted through the collectable manager, like the bottle counts.
			this._cm.SavePlayerLife (PlayerCtrl.life);

			// The cooldown starts only after a successful drink.
			this.StartCoroutine (this.StartDrinkCooldown ());
		}
		
		private IEnumerator StartDrinkCooldown ()
		{
			// Set before the wait so Heal stays blocked for the whole cooldown.
			this._canDrinkWine = false;

			yield return new WaitForSeconds (this.healCooldown);
			
			this._canDrinkWine = true;
		}

		public void AddBottle (bool isEmpty, bool saveImmediately = false)
		{
			AudioManager.Instance.Play (this.bottlePickupSound, 1F, 0F, 0F, 1F, transform.position, AudioReverbPreset.Off, AudioType.SFX, false, false, false, false, null);

			var oldTotalBottles = this.FullBottles + this.EmptyBottles;
		
			if (isEmpty) {
				this.EmptyBottles++;
			} else {
				this.FullBottles++;
			}
			
			this.NotifyBottlesChanged (oldTotalBottles, this.FullBottles + this.EmptyBottles);

			// Without saveImmediately the new count stays in memory until a later save, such as
			// the next drink.
			if (saveImmediately)
				this.SaveBottles ();
		}

		public void AddBottle (LifeBottleCtrl b, bool saveImmediately = false)
		{
			AudioManager.Instance.Play (this.bottlePickupSound, 1F, 0F, 0F, 1F, transform.position, AudioReverbPreset.Off, AudioType.SFX, false, false, false, false, null);

			var oldTotalBottles = this.EmptyBottles + this.FullBottles;
		
			if (b.isEmpty) {
				this.EmptyBottles++;
			} else {
				this.FullBottles++;
			}
			
			this.NotifyBottlesChanged (oldTotalBottles, this.FullBottles + this.EmptyBottles);

			if (saveImmediately)
				this.SaveBottles ();
		}

		/// <summary>
		/// Refills a bottle if possible, returns false otherwise.
		/// </summary>
		public bool RefillBottle (bool saveImmediately = false)
		{
			// Refilling needs an empty bottle; the total is unchanged, so listeners get equal old
			// and new totals.
			if (this.EmptyBottles == 0)
				return false;

			var oldTotalBottles = this.FullBottles + this.EmptyBottles;
			
			this.FullBottles++;
			this.EmptyBottles--;
			
			this.NotifyBottlesChanged (oldTotalBottles, this.FullBottles + this.EmptyBottles);

			if (saveImmediately)
				this.SaveBottles ();

			return true;
		}
		
		private void SaveBottles ()
		{
			this._cm.SaveBottles(this.FullBottles, this.EmptyBottles);
		}
		
		private IEnumerator DoSavePlayersLife ()
		{
			yield return new WaitForSeconds (1F);
			
			SaveGameManager.SaveIdentifier<float> (SaveGameIdentifier.G_Rhino_Hp, PlayerCtrl.life, string.Empty);
		}
		
		private IEnumerator DoSaveBottlesCount ()
		{
			yield return new WaitForSeconds (1F);
			
			SaveGameManager.SaveIdentifier<int> (SaveGameIdentifier.G_Rhino_Bottles_Empty, this.EmptyBottles, string.Empty);
			SaveGameManager.SaveIdentifier<int> (SaveGameIdentifier.G_Rhino_Bottles_Full, this.FullBottles, string.Empty);
			
			this._bottleSaver = null;
		}

		private void NotifyBottlesChanged (int oldTotalBottles, int newTotalBottles)
		{
			if (this.BottlesListChanged != null) {
				this.BottlesListChanged (this, new BottlesListChangedEventArgs () {
					oldTotalBottles = oldTotalBottles,
					newTotalBottles = newTotalBottles
				});
			}
		}
		
		private void NotifyBottlesEnded ()
		{
			if (this.BottlesFinished != null) {
				this.BottlesFinished (this, EventArgs.Empty);
			}
		}

	}
}
