using System;
using UnityEngine;

namespace ZalveLor.Localization {
    
    public class LocalizationManager : BaseBehaviour {

        public class LanguageChangedEventArgs : EventArgs {
            public Language oldLanguage;
            public Language newLanguage;
        }

        public Language defaultLanguage;
        private Language _currentLanguage;
        
        /// <summary>
        /// Raises LanguageChanged only for a real change, after the field updates, so handlers
        /// reading CurrentLanguage see the new value.
        /// </summary>
        public Language CurrentLanguage {
            get => _currentLanguage;
            set {
                var oldLanguage = _currentLanguage;
                _currentLanguage = value;
                if (value != oldLanguage) {
                    LanguageChanged?.Invoke(this, new LanguageChangedEventArgs {
                        oldLanguage = oldLanguage,
                        newLanguage = value
                    });
                }
            }
        }

        public event EventHandler<LanguageChangedEventArgs> LanguageChanged;
    }
}
