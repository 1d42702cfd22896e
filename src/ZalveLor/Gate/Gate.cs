using System;
using ZalveLor.Sensors;
using ZalveLor.Player;
using System.Collections;
using UnityEngine;

namespace ZalveLor.Gate
{
	/// <summary>
	/// Gate class Script. Used to logically represent a gate with it's own door.
	/// </summary>
	public class Gate : MonoBehaviour
	{
		/// <summary>
		/// Animator used to trigger the message
		/// </summary>
		public Animator messageAnimator;
		
		/// <summary>
		/// Required key to open gate
		/// </summary>
		public string requiredCardId = "AccessCard";
		
		/// <summary>
		/// Delay before message spawn.
		/// </summary>
		public float messageSpawnDelay = 2.0f;
		
		/// <summary>
		/// Enable/disble debug logs.
		/// </summary>
		public bool debug;
		
		/// <summary>
		/// References if the gate has already been completed
		/// </summary>
		private bool _gateCompleted;
		
		/// <summary>
		/// The player sensor, triggers the gateway progress
		/// </summary>
		private PlayerSensor _playerSensor;
		
		/// <summary>
		/// Trigger of the message
		/// </summary>
		private Coroutine _messageTriggerer;
		
		/// <summary>
		/// The gate progress.
		/// </summary>
		private GateProgress _gateProgress;
		
		/// <summary>
		/// Called when [key found].
		/// </summary>
		public event EventHandler<GateKeyEventArgs> KeyFound;
		
		/// <summary>
		/// Called when [key lost].
		/// </summary>
		public event EventHandler<GateKeyEventArgs> KeyLost;
		
		/// <summary>
		/// Awake is called when the script instance is being loaded.
		/// </summary>
		private void Awake()
		{
		            // Both lookups search children, so the sensor and the progress component may
		            // sit anywhere below the gate. A gate with no sensor makes OnEnable and
		            // OnDisable do nothing.
		            _playerSensor = GetComponentInChildren<PlayerSensor>();
            _gateProgress = GetComponentInChildren<GateProgress>();
		}

		/// <summary>
		/// Raises the enable event wether the object is being showed.
		/// </summary>
   		private void OnEnable()
        {
            // Only the sensor is checked. A gate that has a sensor but no GateProgress child
            // throws on the Completed subscription.
            if (_playerSensor == null)
            {
                return;
            }

            _playerSensor.PlayerFound += OnPlayerFound;
            _playerSensor.PlayerLost += OnPlayerLost;
            _gateProgress.Completed += OnGateProgressCompleted;
        }

        /// <summary>
        /// Raises the disable is when the object is being hidden.
        /// </summary>
		private void OnDisable()
		{
            if (_playerSensor == null)
            {
                return;
            }

            _playerSensor.PlayerFound -= OnPlayerFound;
            _playerSensor.PlayerLost -= OnPlayerLost;
            _gateProgress.Completed -= OnGateProgressCompleted;
		}
		
		/// <summary>
		/// Raises the found player event
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="PlayerSensorEventArgs"/> instance containing the event data.</param>
        private void OnPlayerFound(object sender, PlayerSensorEventArgs e)
        {
            // fetch player's card slot and check if player should know which card to collect
			var cardSlot = e.player.GetComponentInChildren<ItemSlot>();
			// Only the Rhino character's card slot is watched, so other characters never raise
			// KeyFound or KeyLost here.
			if (e.player.character == PlayerController.Character.Rhino && cardSlot != null)
			{
				// attach card event handler in order to trigger gate key when collected
				cardSlot.ItemPick += OnPlayerItemPick;
				cardSlot.ItemDrop += OnPlayerItemDrop;

				// automatically trigger card collection in case player has entered gate zone with the card
				if (IsRequiredCard(cardSlot.item) && IsRequiredCard(cardSlot.item))
				{
					// Raises KeyFound at once when the player walks in already holding the card,
					// because no pick event will come for it.
					TriggerKeyFound(cardSlot.item as AccessCard);
				}
			}

			// start message display
			if (cardSlot != null && CanHandleMessage(e.player) && cardSlot.item == null)
			{
				// The hint is shown only while the gate is open for messages and the slot holds no
				// item. A second entry overwrites the stored coroutine, so only the latest one can
				// be stopped.
				_messageTriggerer = StartCoroutine(ShowMessage());
			}
		}
		
		/// <summary>
		/// Raises the lost player event.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="PlayerSensorEventArgs"/> instance containing the event data.</param>
		private void OnPlayerLost(object sender, PlayerSensorEventArgs e)
		{
		    // get player's card slot and check if player should know which card to collect
			var cardSlot = e.player.GetComponentInChildren<ItemSlot>();
			// Handlers are detached for any character. Detaching a handler that was never attached
			// is a no-op for C# events.
			if (cardSlot != null)
			{
				// detach card event handler since player is not within trigger area anymore
				cardSlot.ItemPick -= OnPlayerItemPick;
				cardSlot.ItemDrop -= OnPlayerItemDrop;

				// trigger lost event when card is still in possession
			    if (IsRequiredCard(cardSlot.item))
			    {
			        // Leaving the zone with the card counts as losing it, so GateProgress stops
			        // opening.
			        TriggerKeyLost(cardSlot.item as AccessCard);
			    }
			}
			
			// stop message when player leaves the gate zone
            if (cardSlot != null && CanHandleMessage(e.player))
            {
                // This runs even when no coroutine was started, so the Stop trigger is also set
                // for a player who held an item.
                this.messageAnimator.SetTrigger("Stop");
                if(_messageTriggerer != null) StopCoroutine(_messageTriggerer);
            }
		}
		
		/// <summary>
		/// Raises the player item pick event
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="CollectableItemEventArgs"/> instance containing the event data.</param>
		private void OnPlayerItemPick(object sender, CollectableItemEventArgs e)
		{
			// Only cards matching requiredCardId count. Other items picked up inside the zone are
			// ignored.
			if (IsRequiredCard(e.item))
			{
				TriggerKeyFound(e.item as AccessCard);
			}
		}
		
		/// <summary>
		/// Raises the player item drop event.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="CollectableItemEventArgs"/> instance containing the event data.</param>
		private void OnPlayerItemDrop(object sender, CollectableItemEventArgs e)
		{
			if (IsRequiredCard(e.item))
			{
			    TriggerKeyLost(e.item as AccessCard);
			}
		}

		/// <summary>
		/// Raises the gate progress completed event.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="eventArgs">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void OnGateProgressCompleted(object sender, EventArgs eventArgs)
        {
			// After completion, CanHandleMessage returns false, so no further hints start or stop.
			_gateCompleted = true;
        }
		
		/// <summary>
		/// Checks if it is the required card.
		/// </summary>
		/// <returns><c>true</c>, if required card, <c>false</c> otherwise.</returns>
		/// <param name="item">Item.</param>
		private bool IsRequiredCard(CollectableItem item)
		{
			var card = item as AccessCard;
			// A null item, a non-card item, or a card with another id all give false.
			return card != null && card.cardId == requiredCardId;
		}
		
		/// <summary>
		/// Triggers the key found.
		/// </summary>
		/// <param name="key">Key.</param>
		private void TriggerKeyFound(AccessCard key)
		{
			if (KeyFound != null)
			{
				// OwnerPlayer is read from the card's parent ItemSlot, so it is null if the card
				// is no longer under a slot. GateProgress.OnKeyFound dereferences that value.
				KeyFound(this, new GateKeyEventArgs
				{
				    key = key,
				    ownerPlayer = key.OwnerPlayer
				});
			}
			
			if (debug)
			{
				Debug.Log(string.Format("{0} - Found key.", this.name));
			}
		}
		
		/// <summary>
		/// Triggers the key lost.
		/// </summary>
		/// <param name="key">Key.</param>
		private void TriggerKeyLost(AccessCard key)
		{
			if (KeyLost != null)
			{
				KeyLost(this, new GateKeyEventArgs
				{
				    key = key,
				    ownerPlayer = key.OwnerPlayer
				});
			}
			
			if (debug)
			{
				Debug.Log(string.Format("{0} - Lost key.", this.name));
			}
		}

		/// <summary>
		/// Shows the message.
		/// </summary>
		/// <returns>The message.</returns>
		private IEnumerator ShowMessage()
		{
            // Clears a leftover Stop so that an exit just before this point doesn't cancel the new
            // Start.
            this.messageAnimator.ResetTrigger("Stop");
			yield return new WaitForSeconds(this.messageSpawnDelay);
			this.messageAnimator.SetTrigger("Start");
		}

		/// <summary>
		/// Checks if message should be handled for specific character.
		/// </summary>
		/// <param name="player">The player.</param>
		/// <returns><c>true</c> if this instance can handle message; otherwise, <c>false</c>.</returns>
		private bool CanHandleMessage(PlayerController player)
		{
			return player.character == PlayerController.Character.Rhino && !_gateCompleted;
		}
	}
}
