/*
 * Unpauses the game through the pause menu once both the moves list and the pause menu report
 * being hidden, checking after either one's screen changes; both references must be assigned
 * before enabling.
 */
using UnityEngine;

namespace ZalveLor {
	public class InGameUIManager : BaseBehaviour {
		public MovesListCtrl movesList;
		public MenuManager pauseMenu;

		void OnEnable() {
			movesList.ScreenChanged += OnMovesListScreenChanged;
			pauseMenu.ScreenChanged += OnPauseMenuScreenChanged;
		}

		void OnDisable() {
			movesList.ScreenChanged -= OnMovesListScreenChanged;
			pauseMenu.ScreenChanged -= OnPauseMenuScreenChanged;
		}

		void OnPauseMenuScreenChanged( object sender, UIScreenChangedEventArgs e ) {
			if( !movesList.isVisible && !pauseMenu.isVisible ) {
				pauseMenu.PauseGame( false, false );
			}
		}

		void OnMovesListScreenChanged( object sender, UIScreenChangedEventArgs e ) {
			if( !movesList.isVisible && !pauseMenu.isVisible ) {
				pauseMenu.PauseGame( false, false );
			}
		}
	}
}
