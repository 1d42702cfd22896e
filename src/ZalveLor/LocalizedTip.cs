/*
 * Text asset that returns defaultLanguageValue when the LocalizationManager's current language is
 * English. For any other language it returns the matching entry in localizedValues.
 */
using ZalveLor.Localization;
using UnityEngine;

namespace ZalveLor
{
	[CreateAssetMenu(menuName = "ZalveLor/Tips/Localized Tip", fileName = "NewLocalizedTip")]
	public class LocalizedTip : ScriptableObject
	{
		private LocalizationManager _lm;
		public string defaultLanguageValue;
		public LocalizedString[] localizedValues;

		private void Awake()
		{
			_lm = FindObjectOfType<LocalizationManager>();
		}

		public string GetLocalizedValue()
		{
			// Searches for the manager again when none was found in Awake.
			if (_lm == null)
			{
				_lm = FindObjectOfType<LocalizationManager>();
			}

			var result = defaultLanguageValue;
			if (_lm.CurrentLanguage != Language.English)
			{
				// The loop does not stop at the first match, so the last entry for a language
				// wins; when nothing matches, the default is kept.
				foreach (var localizedString in localizedValues)
				{
					if (localizedString.language == _lm.CurrentLanguage)
					{
						result = localizedString.value;
					}
				}
			}

			return result;
		}
	}
}
