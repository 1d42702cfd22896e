/*
 * Drives a pause-style menu. While it is shown, it freezes time, disables every
 * BaseInputController in the scene, and lets the vertical axis move a wrapping highlight over the
 * buttons, with Jump running the highlighted button's action. Start hides it and keeps the
 * component disabled until the SceneLoaded event re-enables it, and SceneUnload disables it again.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace ZalveLor {
	public class EndLevelMenuCtrl : MonoBehaviour {

		// Public
		public List<MenuAction> buttons;
		public List<GameObject> indicators;
		public Camera camera;

		// Private
		int _currentIndex = 0;
		bool _isVisible;
		/// <summary>
		/// Time scale saved by Show(true) and restored when unpausing; it defaults to 1, so the
		/// hide in Start restores normal speed.
		/// </summary>
		float _oldTimeScale = 1.0f;

		// Methods
		public void Start() {
			Reset();
			Show( false );
			enabled = false;
			SceneManager.SceneLoaded += OnSceneLoaded;
			SceneManager.SceneUnload += OnSceneUnload;
		}

		public void OnDestroy() {
			if( _isVisible ) {
				// Forcing 1 before unpausing means that destroying an open menu restores normal
				// speed and re-enables the input controllers.
				_oldTimeScale = 1.0f;
				PauseGame( false );
			}
			Time.timeScale = 1.0f;
			SceneManager.SceneLoaded -= OnSceneLoaded;
			SceneManager.SceneUnload -= OnSceneUnload;
		}

		public void Update() {
			if( _isVisible ) {
				// Needs a fresh press and an axis past the deadzone; the merged value from both
				// players decides the direction.
				bool up = InputManager.GetInputDown( InputManager.InputAction.MoveVertical ) && InputManager.GetInput( InputManager.InputAction.MoveVertical ) > 0.0f;
				bool down = InputManager.GetInputDown( InputManager.InputAction.MoveVertical ) && InputManager.GetInput( InputManager.InputAction.MoveVertical ) < 0.0f;
				bool confirm = InputManager.GetInputDown( InputManager.InputAction.Jump );

				if( up ) {
					GoUp();
				}
				else if( down ) {
					GoDown();
				}
				else if( confirm ) {
					ExecuteAction();
				}
			}
		}

		public void Reset() {
			Highlight( 0 );
		}

		public void Show( bool visibile ) {
			if( visibile ) {
				_oldTimeScale = Time.timeScale;
				Reset();
				PauseGame( true );
			}
			else {
				PauseGame( false );
			}

			camera.enabled = visibile;
			_isVisible = visibile;
		}

		void PauseGame( bool pause ) {
			BaseInputController[] inputControllers = FindObjectsOfType<BaseInputController>();

			if( pause ) {
				Time.timeScale = 0.0f;
				foreach( BaseInputController controller in inputControllers ) {
					controller.enabled = false;
				}
			}
			else {
				Time.timeScale = _oldTimeScale;
				foreach( BaseInputController controller in inputControllers ) {
					controller.enabled = true;
				}
			}
			// Keeps the physics step in proportion to game speed; at a scale of 0.5 the step is
			// 0.01 seconds.
			Time.fixedDeltaTime = Time.timeScale * 0.02f;
		}

		public void ResumeGame() {
			Show( false );
		}

		void GoUp() {
			Highlight( _currentIndex - 1 );
		}

		void GoDown() {
			Highlight( _currentIndex + 1 );
		}

		void ExecuteAction() {
			buttons[_currentIndex].ExecuteAction();
		}

		/// <summary>
		/// Wraps at both ends: with three buttons, -1 becomes 2 and 3 becomes 0. Indicators are
		/// matched to buttons by index.
		/// </summary>
		void Highlight( int index ) {
			if( index == -1 ) {
				index = buttons.Count - 1;
			}
			else if( index > buttons.Count - 1 ) {
				index = 0;
			}

			_currentIndex = index;
			for( int i = 0 ; i < indicators.Count ; i++ ) {
				indicators[i].SetActive( i == index );
			}
		}

		// Event handling
		void OnSceneLoaded( SceneEventArgs args ) {
			enabled = true;
		}

		void OnSceneUnload( SceneEventArgs args ) {
			enabled = false;
		}
	}
}
