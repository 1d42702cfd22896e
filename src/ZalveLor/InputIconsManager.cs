/*
 * Maps each input action to a keyboard/mouse sprite and a gamepad sprite, and picks one by the
 * main player's last active Rewired controller. Awake fills a dictionary from the inspector pairs
 * and sets the static Instance. OnEnable subscribes to Rewired's last-active-controller changes
 * and seeds CurrentControllerType right away.
 */
using System;
using System.Collections.Generic;
using Rewired;
using UnityEngine;

namespace ZalveLor {

	[System.Serializable]
	public class InputIcon {
		public Sprite xbox;
		public Sprite pc;
	}

	[System.Serializable]
	public class InputIconPair {
		public InputManager.InputAction input;
		public InputIcon icon;
	}

	public class InputIconsManager : BaseBehaviour {

		// Public
		public InputIconPair[] pairs;
		public static InputIconsManager Instance { get; private set; }
		public ControllerType CurrentControllerType { get; private set; }

		// Private
		Dictionary<InputManager.InputAction, InputIcon> _pairs = new Dictionary<InputManager.InputAction, InputIcon>();
		bool _awoken;

		void Awake() {
			if( !_awoken ) {
				_awoken = true;
				Instance = this;
			}

			foreach( var pair in pairs ) {
				// Dictionary.Add throws on a duplicate action in pairs.
				_pairs.Add( pair.input, pair.icon );
			}
		}

		void OnEnable() {
			if( ReInput.controllers != null ) {
				ReInput.controllers.AddLastActiveControllerChangedDelegate( OnActiveControllerChanged );
				OnActiveControllerChanged( ReInput.controllers.GetLastActiveController() );
			}
		}

		void OnDisable() {
			if( !ReInput.isReady ) return;
			if( ReInput.controllers != null ) {
				ReInput.controllers.RemoveLastActiveControllerChangedDelegate( OnActiveControllerChanged );
			}
		}

		public Sprite GetIcon( InputManager.InputAction input ) {
			// Throws KeyNotFoundException for an action not listed in pairs.
			InputIcon icon = _pairs[input];
			// Reads the main player's controller on each call rather than using
			// CurrentControllerType.
			return IsMouseAndKeyboard() ? icon.pc : icon.xbox;
		}

		bool IsPad() {
			Rewired.Player player = ReInput.players.GetPlayer( PlayersManager.Instance.MainPlayer.playerID );
			Controller lastController = player.controllers.GetLastActiveController();
			return lastController.type == ControllerType.Joystick;
		}

		bool IsMouseAndKeyboard() {
			Rewired.Player player = ReInput.players.GetPlayer( PlayersManager.Instance.MainPlayer.playerID );
			Controller lastController = player.controllers.GetLastActiveController();
			// A player with no controller used yet counts as keyboard and mouse, so the pc sprite
			// is the default.
			return lastController == null || lastController.type == ControllerType.Keyboard || lastController.type == ControllerType.Mouse;
		}

		void OnActiveControllerChanged( Controller controller ) {
			// Null changes are ignored, which keeps the previous type.
			if( controller == null ) return;
			CurrentControllerType = controller.type;
		}
	}
}
