/*
 * Wraps Rewired so game code can read two players' actions by enum or by name. Start caches
 * Rewired players 0 and 1 and builds the action-name and source lists. Every query goes through
 * GetInput, GetInputDown or GetInputUp, which return zero or false until OnEnable sets the static
 * inputEnabled flag and Start has cached the players. Enum overloads pass the action's name, so
 * Rewired action names must match the InputAction names exactly, and overloads without a source
 * merge both players. LateUpdate, which runs after other scripts' Update, records each action's
 * pressed state per player into previousStates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Rewired;

public class InputManager : MonoBehaviour {

	// Constants
	public const float AXIS_THRESHOLD = 0.2f;
	public const float HOLD_THRESHOLD = 0.3f;
	public const float DOUBLE_TAP_THRESHOLD = 0.2f;
	public const float DEADZONE = 0.5f;

	// Nested
	public enum InputSource {
		Player1, Player2
	}

	public enum InputAction {
		MoveHorizontal, 
		MoveVertical,
		RollHorizontal, 
		RollVertical,
		Kick, 
		Jump, 
		Punch,
		Tech, 
		Roll, 
		Pause,
		Gadget, 
		DHorizontal, 
		DVertical,
		MovesList,
		Dash,
		RightTrigger,
		Grab,
		Heal,
		NextLevel,
		Back,
		Submit
	}
	// Public
	public static List<string> inputs;
	public static List<InputSource> players;
	public static bool inputEnabled = false;

	// Private
	static Dictionary<InputSource, Dictionary<string, bool>> previousStates;

	static Rewired.Player _player1;
	static Rewired.Player _player2;

	// Methods 
	void Start() {
		// Rebuilt on every Start, so a second InputManager would reset this shared static state.
		previousStates = new Dictionary<InputSource, Dictionary<string, bool>>();

		inputs = Enum.GetNames( typeof( InputAction ) ).ToList();
		players = ( Enum.GetValues( typeof( InputSource ) ) ).Cast<InputSource>().ToList();

		foreach( InputSource source in players ) {
			previousStates.Add( source, new Dictionary<string, bool>() );
			foreach( string input in inputs ) {
				previousStates[source][input] = false;
			}
		}

		_player1 = ReInput.players.GetPlayer( 0 );
		_player2 = ReInput.players.GetPlayer( 1 );
	}

	void OnEnable() {
		inputEnabled = true;
	}

	void LateUpdate() {
		foreach( InputSource source in players ) {
			foreach( string input in inputs ) {
				// GetInput already returns 0 below DEADZONE, so with thresholds of 0.2 and 0.5 a
				// raw axis of 0.4 stores false and 0.6 stores true.
				bool newState = Mathf.Abs( GetInput( source, input ) ) >= AXIS_THRESHOLD;
				previousStates[source][input] = newState;
			}
		}
	}

	public static Rewired.Player GetRewiredPlayer( PlayerController player ) {
		return ReInput.players.GetPlayer( GetPlayerId( player.SpecificInputCtrl.inputSource ) );
	}

	public static int GetPlayerId( InputSource source ) {
		// Every source other than Player1 maps to Rewired player 1.
		return source == InputSource.Player1 ? 0 : 1;
	}

	public static float GetInput( InputSource inputSource, string actionName ) {
		if( !inputEnabled ) return 0;

		bool isFirstPlayer = inputSource == InputSource.Player1;
		Rewired.Player player = isFirstPlayer ? _player1 : _player2;

		if( player == null ) return 0;

		float axisVal = player.GetAxis( actionName );
		float axis = Mathf.Abs( axisVal );
		// Keeps the sign past the deadzone: -0.7 returns -0.7, while 0.4 returns 0.
		return axis > DEADZONE ? axisVal : 0;
	}

	public static bool GetInputDown( InputSource inputSource, string inputName ) {
		if( !inputEnabled ) return false;
		Rewired.Player player = GetPlayer( inputSource );
		if( player == null ) return false;

		return player.GetButtonDown( inputName );
	}

	public static bool GetInputUp( InputSource inputSource, string inputName ) {
		if( !inputEnabled ) return false;
		Rewired.Player player = GetPlayer( inputSource );
		// Like GetInputDown, this checks for a null player.
		if( player == null ) return false;
		return player.GetButtonUp( inputName );
	}

	public static bool GetNegativeInputUp( InputSource inputSource, string inputName ) {
		if( !inputEnabled ) return false;
		Rewired.Player player = GetPlayer( inputSource );
		return player.GetNegativeButtonUp( inputName );
	}

	public static float GetInput( InputSource inputSource, InputAction input ) {
		return GetInput( inputSource, input.ToString() );
	}

	public static bool GetInputDown( InputSource inputSource, InputAction input ) {
		return GetInputDown( inputSource, input.ToString() );
	}

	public static bool GetInputUp( InputSource inputSource, InputAction input ) {
		return GetInputUp( inputSource, input.ToString() );
	}

	public static bool GetNegativeInputUp( InputSource inputSource, InputAction input ) {
		return GetNegativeInputUp( inputSource, input.ToString() );
	}

	/// <summary>
	/// True when either source pressed the action this frame.
	/// </summary>
	public static bool GetInputDown( InputAction input ) {
		foreach( InputSource source in Enum.GetValues( typeof( InputSource ) ) ) {
			bool value = GetInputDown( source, input.ToString() );
			if( value == true ) {
				return true;
			}
		}
		return false;
	}

	public static float GetInput( InputAction input ) {
		float returnValue = 0f;
		foreach( InputSource source in Enum.GetValues( typeof( InputSource ) ) ) {
			float val = GetInput( source, input.ToString() );
			// The strict comparison keeps the earlier source on ties; Player1 at -0.6 and Player2
			// at 0.8 give 0.8.
			if( Mathf.Abs( val ) > Mathf.Abs( returnValue ) ) {
				returnValue = val;
			}
		}
		return returnValue;
	}

	/// <summary>
	/// Returns the players cached by Start, which are null before it runs.
	/// </summary>
	static Rewired.Player GetPlayer( InputSource inputSource ) {
		bool isFirstPlayer = inputSource == InputSource.Player1;
		return isFirstPlayer ? _player1 : _player2;
	}
}
