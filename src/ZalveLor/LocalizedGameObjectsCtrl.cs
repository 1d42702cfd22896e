using UnityEngine;
using UnityEngine.UI;
using TMPro;
using ZalveLor.Localization;

namespace ZalveLor
{
	/// <summary>
	/// The sole responsability of this class is to update its target variables 
	/// upon a language change.
	/// </summary>
	public class LocalizedGameObjectsCtrl : BaseBehaviour
	{
		/// <summary>
		/// English shows these objects; any other language hides them and shows only the matching
		/// localized group.
		/// </summary>
		public GameObject[] defaultLanguageGameObjects;

		public LocalizedGameObjects[] localizedGameObjects;
		
		private LocalizationManager _lm;
		
		void Awake()
		{
			_lm = UnityEngine.Object.FindObjectOfType<LocalizationManager>();			
		}
		
		void OnEnable()
		{
			UpdateCurrentLanguage ();
			
			// The subscription is made after the first refresh, and OnDisable removes it so a
			// disabled object gets no callbacks.
			_lm.LanguageChanged += OnLanguageChanged;
		}
		
		void OnDisable()
		{
			_lm.LanguageChanged -= OnLanguageChanged;
		}
		
		void Update()
		{
			// Refreshes every frame as well, so the active objects follow the language even
			// without an event.
			UpdateCurrentLanguage ();
		}
		
		
		private void OnLanguageChanged(object sender, LocalizationManager.LanguageChangedEventArgs e)
		{
			UpdateCurrentLanguage ();
		}
		
		private void UpdateCurrentLanguage()
		{
			if (this._lm.CurrentLanguage != Language.ENGLISH) {
				// Disable all default language GameObjects
				foreach (var obj in this.defaultLanguageGameObjects) {
					// Null entries in the array are skipped; entries of localizedGameObjects are
					// not checked for null.
					if(obj == null)
						continue;
				
					obj.SetActive(false);
				}
				
				// Disable all language ones except for the matching one
				foreach (var s in localizedGameObjects) {
					// Every group is switched, so groups with the same language all turn on.
					if (s.language == this._lm.CurrentLanguage) {
						s.SetGameObjectsActive(true);
					} else {
						s.SetGameObjectsActive(false);
					}
				}
			} else {
				// Set default language GameObjects active
				foreach (var obj in this.defaultLanguageGameObjects) {
					if(obj == null)
						continue;
				
					obj.SetActive(true);
				}
				
				// Disable all language ones
				foreach (var s in localizedGameObjects) {
					s.SetGameObjectsActive(false);
				}
			}
		}
	}
}
