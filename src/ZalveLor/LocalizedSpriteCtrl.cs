/*
 * Sets a SpriteRenderer's sprite to the one for the current language, falling back to
 * defaultLanguageSprite, on enable, on language-change events and every frame.
 */
using UnityEngine;
using UnityEngine.UI;
using ZalveLor.Localization;

namespace ZalveLor
{
	[RequireComponent(typeof(SpriteRenderer))]
	public class LocalizedSpriteCtrl : BaseBehaviour
	{
		public Sprite defaultLanguageSprite;

		public LocalizedSprite[] localizedSprites;
		
		private LocalizationManager _lm;
		private SpriteRenderer _text;
		
		void Awake()
		{
			_lm = FindObjectOfType<LocalizationManager>();
			_text = GetComponent<SpriteRenderer>();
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
			UpdateCurrentLanguage();
		}

		private void UpdateCurrentLanguage()
		{
			var newLanguageSprite = this.defaultLanguageSprite;
			
			// English, or a language with no entry, keeps the default sprite; if several entries
			// match, the last one wins.
			if (this._lm.CurrentLanguage != Language.ENGLISH)
				foreach (var s in this.localizedSprites)
					if (s.language == this._lm.CurrentLanguage)
						newLanguageSprite = s.sprite;
			
			_text.sprite = newLanguageSprite;
		}
	}
}
