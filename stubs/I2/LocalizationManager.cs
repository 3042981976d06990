// Stand-in for the I2 Localization plug-in's LocalizationManager (not the real library): languages and their terms
// are held in memory, filled by the host or a test; changing CurrentLanguage raises OnLocalizeEvent.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace I2.Loc
{
    public delegate void OnLocalizeCallback();

    public static class LocalizationManager
    {
        private static readonly Dictionary<string, Dictionary<string, string>> languages = new Dictionary<string, Dictionary<string, string>>();
        private static string currentLanguage;

        public static event OnLocalizeCallback OnLocalizeEvent;

        /// <summary>
        /// The first language added is current until another one is set.
        /// </summary>
        public static string CurrentLanguage
        {
            get { return currentLanguage; }
            set
            {
                if (currentLanguage == value)
                {
                    return;
                }

                currentLanguage = value;
                OnLocalizeEvent?.Invoke();
            }
        }

        public static void AddLanguage(string language)
        {
            if (!languages.ContainsKey(language))
            {
                languages.Add(language, new Dictionary<string, string>());
            }

            if (currentLanguage == null)
            {
                currentLanguage = language;
            }
        }

        public static void AddTerm(string language, string term, string translation)
        {
            AddLanguage(language);
            languages[language][term] = translation;
        }

        /// <summary>
        /// Forgets every language, term, current language and listener.
        /// </summary>
        public static void Clear()
        {
            languages.Clear();
            currentLanguage = null;
            OnLocalizeEvent = null;
        }

        /// <summary>
        /// The optional flags are accepted for the callers' sake; only the name is compared ("en-US" also matches
        /// "en" when a region may be dropped).
        /// </summary>
        public static bool HasLanguage(string language, bool allowDiscardingRegion = true, bool initialize = true, bool skipDisabled = true)
        {
            if (language == null)
            {
                return false;
            }

            if (languages.ContainsKey(language))
            {
                return true;
            }

            int dash = language.IndexOf('-');
            return allowDiscardingRegion && dash > 0 && languages.ContainsKey(language.Substring(0, dash));
        }

        /// <summary>
        /// The term's translation in overrideLanguage or else the current language; the term itself when it has none.
        /// </summary>
        public static string GetTranslation(string term, bool fixForRTL = true, int maxLineLengthForRTL = 0, bool ignoreRTLnumbers = true, bool applyParameters = false, GameObject localParametersRoot = null, string overrideLanguage = null)
        {
            string language = overrideLanguage ?? currentLanguage;
            if (language != null && languages.TryGetValue(language, out var terms) && terms.TryGetValue(term, out var translation))
            {
                return translation;
            }

            return term;
        }
    }
}
