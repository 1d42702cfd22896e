/*
 * Asset describing one level's scene and its display name.
 */
using ZalveLor.Localization;
using UnityEngine;

namespace ZalveLor {
	[CreateAssetMenu( menuName = "ZalveLor/Levels/Create Level Asset", fileName = "NewLevel" )]
	public class Level : ScriptableObject {

		// Public
		public string sceneName;
		public string displayName;
		public LocalizedString[] localizedDisplayNames;
		public bool loadGameUI;

		LocalizationManager _lm;

		void Awake() {
			_lm = FindObjectOfType<LocalizationManager>();
		}

		void Reset() {
			loadGameUI = true;
		}

		/// <summary>
		/// English always returns displayName; other languages take the last matching
		/// localizedDisplayNames entry and fall back to displayName. The manager is looked up again
		/// here because Awake may run while no LocalizationManager is in the scene.
		/// </summary>
		public string GetLocalizedDisplayName() {
			if( _lm == null ) {
				_lm = FindObjectOfType<LocalizationManager>();
			}

			string localized = displayName;

			if( _lm.CurrentLanguage != Language.English ) {
				foreach( var locStr in localizedDisplayNames ) {
					if( locStr.language == _lm.CurrentLanguage ) {
						localized = locStr.value;
					}
				}
			}

			return localized;
		}
	}
}
