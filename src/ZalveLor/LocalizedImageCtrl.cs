/*
 * Sets a UI Image's sprite to the one for the current language, falling back to
 * defaultLanguageSprite, on enable, on language-change events and every frame.
 */
using UnityEngine;
using UnityEngine.UI;
using ZalveLor.Localization;

namespace ZalveLor
{
	[RequireComponent(typeof(Image))]
	public class LocalizedImageCtrl : BaseBehaviour
	{
		public Sprite defaultLanguageSprite;

		public LocalizedSprite[] localizedSprites;
		
		private LocalizationManager _lm;
		private Image _text;
		
		void Awake()
		{
			_lm = FindObjectOfType<LocalizationManager>();
			_text = GetComponent<Image>();
		}
		
		void OnEnable()
		{
			UpdateCurrentLanguage(_lm.CurrentLanguage);
			
			_lm.LanguageChanged += OnLanguageChanged;
		}
		
		void OnDisable()
		{
			_lm.LanguageChanged -= OnLanguageChanged;
		}
		
		void Update()
		{
			UpdateCurrentLanguage(_lm.CurrentLanguage);
		}
		
		private void OnLanguageChanged(object sender, LocalizationManager.LanguageChangedEventArgs e) 
		{
			// The event's new language decides only the English fallback; entries are still
			// matched against the manager's CurrentLanguage.
			UpdateCurrentLanguage(e.newLanguage);
		}

		private void UpdateCurrentLanguage(Language lang)
		{
			Sprite newLanguageSprite = defaultLanguageSprite;
			
			// Without a matching entry the default sprite stays; if several entries match, the
			// last one wins.
			if (lang != Language.ENGLISH)
				foreach (var s in localizedSprites)
					if (s.language == _lm.CurrentLanguage)
						newLanguageSprite = s.sprite;
			
			_text.sprite = newLanguageSprite;
		}
	}
}
