/*
 * Each time it is enabled, shows the saved next-level name in a child text for four seconds, or an
 * empty string if none was saved.
 */
using System.Collections;
using TMPro;
using UnityEngine;

using ZalveLor.SaveGame;

namespace ZalveLor {
	public class LevelNameMessageCtrl : BaseBehaviour {

		// Private
		string _beautifiedLevelName;
		TextMeshProUGUI _text;

		// Methods
		void Awake() {
			_text = GetComponentInChildren<TextMeshProUGUI>();
			_text.enabled = false;
		}

		void OnEnable() {
			_beautifiedLevelName = SaveGameManager.LoadIdentifier( SaveGameIdentifier.G_Next_Level_Name, string.Empty );
			_text.text = _beautifiedLevelName;
			StartCoroutine( EventuallyHideMessage() );
		}

		IEnumerator EventuallyHideMessage() {
			_text.enabled = true;
			// Uses scaled time, so the text stays up while the game is paused.
			yield return new WaitForSeconds( 4.0f );
			_text.enabled = false;
		}
	}
}
