/*
 * Keeps a TextMeshPro text in the LocalizationManager's current language, refreshing on enable, on
 * each language-change event and every frame.
 */
using ZalveLor.Localization;
using TMPro;
using UnityEngine;

namespace ZalveLor
{
	[RequireComponent(typeof(TextMeshPro))]
	public class Localized3DTextCtrl : BaseBehaviour
	{
		public string defaultLanguageString;

		public LocalizedString[] localizedStrings;
		
		private LocalizationManager _lm;
		private TextMeshPro _text;
		
		void Awake()
		{
			_lm = FindObjectOfType<LocalizationManager>();
			_text = GetComponent<TextMeshPro>();
		}
		
		void OnEnable()
		{
			UpdateCurrentLanguage ();
			
			// Subscribed on enable and removed on disable, so a disabled object gets no events.
			_lm.LanguageChanged += OnLanguageChanged;
		}
		
		void OnDisable()
		{
			_lm.LanguageChanged -= OnLanguageChanged;
		}
		
		void Update()
		{
			UpdateCurrentLanguage ();
		}
		
		private void OnLanguageChanged(object sender, LocalizationManager.LanguageChangedEventArgs e)
		{
			this.UpdateCurrentLanguage ();
		}
		
		private void UpdateCurrentLanguage()
		{
			var newTraslation = this.defaultLanguageString;
			
			// English, or a language with no entry, shows defaultLanguageString; if several
			// entries match, the last one wins.
			if (this._lm.CurrentLanguage != Language.ENGLISH)
				foreach (var s in this.localizedStrings)
					if (s.language == this._lm.CurrentLanguage)
						newTraslation = s.value;
			
			_text.text = newTraslation;
		}
	}
}
