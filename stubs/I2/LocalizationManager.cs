// Replacement for I2 Localization written for this project: the current language, the translations and the parameters.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

namespace I2.Loc
{
    /// <summary>Gives the value of a parameter written as {[NAME]} in a translation; null if it does not know it.</summary>
    public interface ILocalizationParamsManager
    {
        string GetParameterValue(string Param);
    }

    public static class LocalizationManager
    {
        private static readonly string[] RightToLeftCodes = { "ar", "fa", "he", "ur" };
        private static string _currentLanguage;
        private static bool _changeCultureInfo;

        public static List<LanguageSource> Sources { get; } = new List<LanguageSource>();
        public static List<ILocalizationParamsManager> ParamManagers { get; } = new List<ILocalizationParamsManager>();

        /// <summary>Raised after the language changed and the Localize components were updated.</summary>
        public static event Action OnLocalizeEvent;

        /// <summary>
        /// The name of the current language: the first one of the sources until one is set (empty when there
        /// is none). Setting a language that no source has keeps the current one.
        /// </summary>
        public static string CurrentLanguage
        {
            get
            {
                if (_currentLanguage == null)
                {
                    _currentLanguage = GetAllLanguages().FirstOrDefault();
                    ApplyCultureInfo();
                }
                return _currentLanguage ?? string.Empty;
            }
            set
            {
                var language = FindLanguage(value);
                if (language == null || language == CurrentLanguage)
                {
                    return;
                }
                _currentLanguage = language;
                ApplyCultureInfo();
                LocalizeAll(true);
            }
        }

        /// <summary>Whether the current language is written right to left.</summary>
        public static bool IsRight2Left => RightToLeftCodes.Contains(LanguageCode(CurrentLanguage));

        /// <summary>Loads the language source from Resources/I2Languages.</summary>
        public static void UpdateSources()
        {
            Sources.Clear();
            var source = Resources.Load<LanguageSource>("I2Languages");
            if (source != null)
            {
                Sources.Add(source);
            }
        }

        public static List<string> GetAllLanguages()
        {
            EnsureSources();
            return Sources.SelectMany(s => s.languages).Select(l => l.name).Distinct().ToList();
        }

        /// <summary>Whether a source has the language, by name or code.</summary>
        public static bool HasLanguage(string language) => FindLanguage(language) != null;

        /// <summary>
        /// The term in the current language; the term itself when it has no translation. The right-to-left
        /// arguments are accepted for the callers; no right-to-left shaping is done.
        /// </summary>
        public static string GetTermTranslation(string Term, bool FixForRTL = true, int maxLineLengthForRTL = 0, bool ignoreRTLnumbers = true)
        {
            return GetSimpleTranslation(Term, CurrentLanguage);
        }

        /// <summary>The term in the language of that name or code; the term itself when it has no translation.</summary>
        public static string GetSimpleTranslation(string Term, string language)
        {
            EnsureSources();
            foreach (var source in Sources)
            {
                var translation = source.GetTranslation(Term, source.GetLanguageIndex(language));
                if (translation != null)
                {
                    return translation;
                }
            }
            return Term;
        }

        /// <summary>Replaces each {[NAME]} by its value from the managers on root, then from ParamManagers.</summary>
        public static void ApplyLocalizationParams(ref string translation, GameObject root)
        {
            if (string.IsNullOrEmpty(translation) || !translation.Contains("{["))
            {
                return;
            }
            var managers = (root != null ? root.GetComponents<ILocalizationParamsManager>() : new ILocalizationParamsManager[0]).Concat(ParamManagers).ToList();
            var start = translation.IndexOf("{[", StringComparison.Ordinal);
            while (start >= 0)
            {
                var end = translation.IndexOf("]}", start + 2, StringComparison.Ordinal);
                if (end < 0)
                {
                    break;
                }
                var name = translation.Substring(start + 2, end - start - 2);
                var value = managers.Select(m => m.GetParameterValue(name)).FirstOrDefault(v => v != null);
                if (value != null)
                {
                    translation = translation.Substring(0, start) + value + translation.Substring(end + 2);
                }
                start = translation.IndexOf("{[", value != null ? start + value.Length : end + 2, StringComparison.Ordinal);
            }
        }

        /// <summary>Localizes every active Localize component, then raises OnLocalizeEvent.</summary>
        public static void LocalizeAll(bool force)
        {
            foreach (var localize in UnityEngine.Object.FindObjectsOfType<Localize>())
            {
                if (localize.enabled)
                {
                    localize.OnLocalize(force);
                }
            }
            OnLocalizeEvent?.Invoke();
        }

        /// <summary>When enabled, the thread's culture follows the current language.</summary>
        public static void EnableChangingCultureInfo(bool enable)
        {
            _changeCultureInfo = enable;
            ApplyCultureInfo();
        }

        private static void ApplyCultureInfo()
        {
            var code = LanguageCode(_currentLanguage);
            if (_changeCultureInfo && !string.IsNullOrEmpty(code))
            {
                try
                {
                    CultureInfo.CurrentCulture = CultureInfo.CurrentUICulture = CultureInfo.GetCultureInfo(code);
                }
                catch (CultureNotFoundException)
                {
                }
            }
        }

        private static void EnsureSources()
        {
            if (Sources.Count == 0)
            {
                UpdateSources();
            }
        }

        /// <summary>The name, as the sources write it, of the language with that name or code; null if none has it.</summary>
        private static string FindLanguage(string nameOrCode)
        {
            EnsureSources();
            return Sources.SelectMany(s => s.languages).FirstOrDefault(l => l.name == nameOrCode || l.code == nameOrCode)?.name;
        }

        private static string LanguageCode(string name)
        {
            return Sources.SelectMany(s => s.languages).FirstOrDefault(l => l.name == name)?.code;
        }
    }
}
