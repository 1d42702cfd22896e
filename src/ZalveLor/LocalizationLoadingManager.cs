/*
 * Reads the saved language setting in Awake, with English as the default, parses it into the
 * Language enum and hands it to the LocalizationManager on the same object.
 */
using System;
using ZalveLor.Localization;
using ZalveLor.SaveGame;
using UnityEngine;

namespace ZalveLor {
    
    [RequireComponent(typeof(LocalizationManager))]
    public class LocalizationLoadingManager : BaseBehaviour {

        private LocalizationManager _lm;
        
        private void Awake() {
            _lm = GetComponent<LocalizationManager>();
            LoadLocalization();
        }

        private void LoadLocalization() {
            
            var language = SaveGameManager.LoadStringIdentifier(
                "Setting_Language",
                "English",
                "Settings/"
            );

            Language lang;
            try {
                lang = (Language) Enum.Parse(typeof(Language), language);
            } catch  {
                Debug.LogError($"Cannot load language {language}");
                return;
            }
            
            _lm.CurrentLanguage = lang;
        }
    }
}
