// Replacement for I2 Localization written for this project: the component that shows a term in its object's Text.
using UnityEngine;
using UnityEngine.UI;

namespace I2.Loc
{
    /// <summary>Writes its term's translation, with the parameters applied, into the Text on its object.</summary>
    public class Localize : MonoBehaviour
    {
        public string Term;

        private string _localizedLanguage;
        private string _localizedTerm;

        private void OnEnable()
        {
            OnLocalize();
        }

        /// <summary>Localizes again; without force only when the language or the term changed since the last time.</summary>
        public void OnLocalize(bool force = false)
        {
            var language = LocalizationManager.CurrentLanguage;
            if (string.IsNullOrEmpty(Term) || (!force && language == _localizedLanguage && Term == _localizedTerm))
            {
                return;
            }
            _localizedLanguage = language;
            _localizedTerm = Term;
            var translation = LocalizationManager.GetTermTranslation(Term);
            LocalizationManager.ApplyLocalizationParams(ref translation, gameObject);
            var text = GetComponent<Text>();
            if (text != null)
            {
                text.text = translation;
            }
        }
    }
}
