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
        /// Raises LanguageChanged only for a real change and before the field updates, so handlers
        /// reading CurrentLanguage still see the old value.
        /// </summary>
        public Language CurrentLanguage {
            get => _currentLanguage;
            set {
                if (value != _currentLanguage) {
                    LanguageChanged?.Invoke(this, new LanguageChangedEventArgs {
                        oldLanguage = _currentLanguage,
                        newLanguage = value
                    });
                }

                _currentLanguage = value;
            }
        }

        public event EventHandler<LanguageChangedEventArgs> LanguageChanged;
    }
}
