/*
 * Wraps I2.Loc as a singleton. On Awake it sets I2's current language from either the device
 * language or a serialized language name. GetString returns I2's translation for a term.
 */
using UnityEngine;

using com.fenvito.blackbox.Core;

namespace com.fenvito.blackbox.Localization
{
	public class LocalizationManager : MonoSingleton<LocalizationManager> 
	{
		[SerializeField]
		private bool _useSystemLanguage;
		
		[SerializeField]
		private string _specificLanguage;

		protected override void Awake()
		{
			base.Awake();
			
			// A serialized name is passed as typed, so it must match a language name known to I2.
			string languageToUse = _useSystemLanguage ? ObtainSystemLanguage() : _specificLanguage;
			I2.Loc.LocalizationManager.CurrentLanguage = languageToUse;
		}

		public string GetString(string localizationTerm)
		{
			return I2.Loc.LocalizationManager.GetTermTranslation(localizationTerm);
		}

		/// <summary>
		/// Maps ten device languages to I2 language names, and any other language falls back to
		/// English. For example, ChineseSimplified becomes "Chinese (Simplified)".
		/// </summary>
		private static string ObtainSystemLanguage()
		{
			switch (Application.systemLanguage)
			{
				case SystemLanguage.English:
					return "English";

				case SystemLanguage.Russian:
					return "Russian";

				case SystemLanguage.French:
					return "French";

				case SystemLanguage.German:
					return "German";

				case SystemLanguage.Spanish:
					return "Spanish";

				case SystemLanguage.Italian:
					return "Italian";
				
				case SystemLanguage.Japanese:
					return "Japanese";
				
				case SystemLanguage.Korean:
					return "Korean";

				case SystemLanguage.ChineseSimplified:
					return "Chinese (Simplified)";

				case SystemLanguage.ChineseTraditional:
					return "Chinese (Traditional)";

				default:
					return "English";
			}
		}
	}
}
