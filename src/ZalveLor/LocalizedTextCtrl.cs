/*
 * Keeps a UI TextMeshPro text in the current language, falling back to defaultLanguageString,
 * refreshing on enable, on language-change events and every frame.
 */
using System.Collections;
using ZalveLor.Localization;
using TMPro;
using UnityEngine;

namespace ZalveLor
{
	[RequireComponent(typeof(TextMeshProUGUI))]
	public class LocalizedTextCtrl : BaseBehaviour
	{
		public string defaultLanguageString;
		public LocalizedString[] localizedStrings;

		public bool updateLanguageWithDelay;
		public float updateDelay;
		
		private LocalizationManager _lm;
		private TextMeshProUGUI _text;
		
		void Awake()
		{
			_lm = FindObjectOfType<LocalizationManager>();
			_text = GetComponent<TextMeshProUGUI>();
		}
		
		void OnEnable()
		{
			// With updateLanguageWithDelay the first refresh waits updateDelay seconds of real
			// time, which passes even when Time.timeScale is 0; Update still refreshes every
			// frame.
			if (updateLanguageWithDelay)
				StartCoroutine (UpdateWithDelay ());
			else
				UpdateCurrentLanguage ();
			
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
			UpdateCurrentLanguage ();
		}
		
		private IEnumerator UpdateWithDelay()
		{
			yield return new WaitForSecondsRealtime (updateDelay);
			
			UpdateCurrentLanguage ();
		}
		
		private void UpdateCurrentLanguage()
		{
			var newTraslation = this.defaultLanguageString;
			
			// English, or a language with no entry, shows the default string; if several entries
			// match, the last one wins.
			if (this._lm.CurrentLanguage != Language.ENGLISH)
				foreach (var s in this.localizedStrings)
					if (s.language == this._lm.CurrentLanguage)
						newTraslation = s.value;
			
			_text.text = newTraslation;
		}
	}
}
