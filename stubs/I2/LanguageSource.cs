// Replacement for I2 Localization written for this project: the language source, read from Resources/I2Languages.json.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace I2.Loc
{
    /// <summary>The languages and the terms, each term's translations indexed like the languages.</summary>
    public class LanguageSource : ScriptableObject
    {
        [Serializable]
        public class LanguageData
        {
            public string name;
            public string code;
        }

        [Serializable]
        public class TermData
        {
            public string term;
            public List<string> translations = new List<string>();
        }

        public List<LanguageData> languages = new List<LanguageData>();
        public List<TermData> terms = new List<TermData>();

        [NonSerialized] private Dictionary<string, TermData> _terms;

        /// <summary>The index of the language with that name or code, or -1.</summary>
        internal int GetLanguageIndex(string nameOrCode)
        {
            return languages.FindIndex(l => l.name == nameOrCode || l.code == nameOrCode);
        }

        /// <summary>The term's translation in the language at that index; null if it has none.</summary>
        internal string GetTranslation(string term, int languageIndex)
        {
            if (_terms == null)
            {
                _terms = new Dictionary<string, TermData>();
                foreach (var data in terms)
                {
                    _terms[data.term] = data;
                }
            }
            if (term == null || languageIndex < 0 || !_terms.TryGetValue(term, out var found) || found.translations == null
                || languageIndex >= found.translations.Count || string.IsNullOrEmpty(found.translations[languageIndex]))
            {
                return null;
            }
            return found.translations[languageIndex];
        }
    }
}
