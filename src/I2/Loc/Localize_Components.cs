using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;


#pragma warning disable 219, 162

namespace I2.Loc
{
	#region LocalizeDropdown.cs
	[AddComponentMenu("I2/Localization/Localize Dropdown")]
	public class LocalizeDropdown : MonoBehaviour
	{
		public	List<string> 	_Terms = new List<string>();

		#region Unity Functions

		public void Start()
		{
			#if UNITY_EDITOR
				if (UnityEditor.EditorApplication.isPlaying==false)
					return;
			#endif
			LocalizationManager.OnLocalizeEvent += OnLocalize;
			OnLocalize();
		}

		public void OnDestroy()
		{
			LocalizationManager.OnLocalizeEvent -= OnLocalize;
		}

		void OnEnable()
		{
			OnLocalize();
		}

		#endregion

		#region Functions
		public void OnLocalize()
		{
			if (!enabled || this.gameObject == null || !gameObject.activeInHierarchy)
				return;

			if (string.IsNullOrEmpty(LocalizationManager.CurrentLanguage))
				return;

			UpdateLocalization ();
		}

		public void UpdateLocalization()
		{
			Dropdown dropdown = GetComponent<Dropdown>();
			if (dropdown==null) return;

			dropdown.options.Clear();

			foreach( var key in _Terms )
			{
				string txt = LocalizationManager.GetTermTranslation(key);
				dropdown.options.Add( new Dropdown.OptionData(txt)); 				
			}
			dropdown.RefreshShownValue();
		}
		#endregion
	}
	#endregion

	#region AutoChangeLanguage.cs
	public class AutoChangeCultureInfo : MonoBehaviour
	{
		public void Start()
		{
			#if UNITY_EDITOR
				if (UnityEditor.EditorApplication.isPlaying==false)
					return;
			#endif
			LocalizationManager.EnableChangingCultureInfo(true);
		}
	}
	#endregion

	#region LocalizationParamsManager.cs
	public class LocalizationParamsManager : MonoBehaviour, I2.Loc.ILocalizationParamsManager {

		[Serializable]
		public struct ParamValue { public string Name, Value; }

		[SerializeField] public List<ParamValue> _Params = new List<ParamValue>();

	#region ILocalizationParamsManager Fucntions

		public string GetParameterValue( string ParamName )
		{
			if (_Params!=null)
			{
				for (int i=0, imax=_Params.Count; i<imax; ++i)
					if (_Params[i].Name==ParamName)
						return _Params[i].Value;
			}
			return null;
		}

		public void SetParameterValue( string ParamName, string ParamValue, bool localize = true )
		{
			bool found = false;
			for (int i=0, imax=_Params.Count; i<imax; ++i)
				if (_Params[i].Name==ParamName)
				{
					var tmp = _Params[i];
					tmp.Value = ParamValue; 
					_Params[i] = tmp;
					found = true;
					break;
				}	

			if (!found)
				_Params.Add(new ParamValue{Name=ParamName, Value=ParamValue} );

			if (localize)
				OnLocalize();
		}

		#endregion

		#region Localization Functions
		
		public void OnLocalize()
		{
		#if UNITY_EDITOR
			if (UnityEditor.EditorApplication.isPlaying==false)
				return;
		#endif
			var loc = GetComponent<Localize>();
			if (loc!=null)
				loc.OnLocalize(true);
		}

		#endregion
	}
	#endregion

	#region LocalizedString.cs
	[Serializable]
	public struct LocalizedString
	{
		public static implicit operator string( LocalizedString s ) {return s.ToString();}
		public static implicit operator LocalizedString( string term ) { LocalizedString s = new LocalizedString(); s.mTerm = term; return s; }

		public override string ToString ()
		{
			string Translation = LocalizationManager.GetTermTranslation(mTerm, !mRTL_IgnoreArabicFix, mRTL_MaxLineLength, !mRTL_ConvertNumbers);
			LocalizationManager.ApplyLocalizationParams (ref Translation, null);
			return Translation;
		}

		public string mTerm;

		public bool mRTL_IgnoreArabicFix;
		public int	mRTL_MaxLineLength;
		public bool mRTL_ConvertNumbers;
	}
	#endregion

	#region RegisterGlobalParameters.cs
	/// <summary>
	/// Use this is one of your scripts defines a few values that will be used to localize all the terms.
	/// All you need to do is register this class in the LocalizationManager and override the GetParameterValue(ParamName) function 
	/// </summary>
	public class RegisterGlobalParameters : MonoBehaviour, I2.Loc.ILocalizationParamsManager {

		public virtual void OnEnable()
		{
			if (!LocalizationManager.ParamManagers.Contains(this))
			{
				LocalizationManager.ParamManagers.Add( this );
				LocalizationManager.LocalizeAll(true);
			}
		}

		public virtual void OnDisable()
		{
			LocalizationManager.ParamManagers.Remove( this );
		}

	#region Localization Functions

		public virtual string GetParameterValue( string ParamName )
		{
			return null;
		}

	#endregion
	}
	#endregion

	#region SetLanguage.cs
	[AddComponentMenu("I2/Localization/SetLanguage Button")]
	public class SetLanguage : MonoBehaviour
	{
		public string _Language;
		void OnClick() { ApplyLanguage(); }
		
		public void ApplyLanguage()
		{
			if (LocalizationManager.HasLanguage(_Language))
				LocalizationManager.CurrentLanguage = _Language;
		}
	}
	#endregion

	#region SetLanguageDropdown.cs
	[AddComponentMenu("I2/Localization/SetLanguage Dropdown")]
	public class SetLanguageDropdown : MonoBehaviour
	{
		#region Unity Functions
		void OnEnable ()
		{ 
			Dropdown dropdown = GetComponent<Dropdown>();
			if (dropdown == null) return;

			string CurrLanguage = LocalizationManager.CurrentLanguage;

			if (LocalizationManager.Sources.Count==0)
				LocalizationManager.UpdateSources();

			List<string> Languages = LocalizationManager.GetAllLanguages();

			dropdown.ClearOptions();
			dropdown.AddOptions(Languages);
			dropdown.value = Languages.IndexOf(CurrLanguage);

			dropdown.onValueChanged.RemoveListener(OnValueChanged);
			dropdown.onValueChanged.AddListener(OnValueChanged);
		}

		void OnValueChanged (int index)
		{
			Dropdown dropdown = GetComponent<Dropdown>();
			if (index < 0)
			{
				index = 0;
				dropdown.value = index;
			}
			
			LocalizationManager.CurrentLanguage = dropdown.options [index].text;
		}
		#endregion
	}
	#endregion

	#region ScriptLocalization.cs
	public static class ScriptLocalization
	{
		public static string Get (string Term)
		{
			return LocalizationManager.GetTermTranslation( Term, LocalizationManager.IsRight2Left, 0, false);
		}

		public static string Get (string Term, bool FixForRTL )
		{
			return LocalizationManager.GetTermTranslation( Term, FixForRTL, 0, false );
		}

		public static string Get (string Term, bool FixForRTL, int maxLineLengthForRTL )
		{
			return LocalizationManager.GetTermTranslation( Term, FixForRTL, maxLineLengthForRTL, false );
		}

		public static string Get (string Term, bool FixForRTL, int maxLineLengthForRTL, bool ignoreNumbers )
		{
			return LocalizationManager.GetTermTranslation( Term, FixForRTL, maxLineLengthForRTL, ignoreNumbers );
		}
	}
	#endregion
}












namespace BarcodeScanner.Parser
{
    /// <summary>
    /// Represents barcode scanning result.
    /// </summary>
    public class ParserResult
    {
        public ParserResult(string type, string value)
        {
            Type = type;
            Value = value;
        }

        public string Type { get; private set; }
        public string Value { get; private set; }

        public override string ToString()
        {
            return string.Format("[Result {0}:{1}]", Type, Value);
        }

    }
}

namespace BarcodeScanner.Parser
{
    using UnityEngine;

	public class ZXingParser : IParser
    {
        public ZXingParser() : this(new ScannerSettings(false)) { }

        public ZXingParser(ScannerSettings settings)
		{
			Scanner = new ZXing.BarcodeReader();
            Scanner.AutoRotate = settings.ParserAutoRotate;
			Scanner.TryInverted = settings.ParserTryInverted;
			Scanner.Options.TryHarder = settings.ParserTryHarder;
        }

        public ZXing.BarcodeReader Scanner { get; private set; }

        public ParserResult Decode(Color32[] colors, int width, int height)
        {
			if (colors == null || colors.Length == 0 || width == 0 || height == 0) return null;

			ParserResult result = null;
            try
            {
				var res = Scanner.Decode(colors, width, height);
				if (res != null) result= new ParserResult(res.BarcodeFormat.ToString(), res.Text);
            }
            catch (System.Exception e)
            {
				Debug.LogError(e);
            }

            return result;
        }
    }
}

namespace com.fenvito.blackbox.Framework.Achievements
{
	using System;
	using UnityEngine;
	using com.fenvito.blackbox.Utils;

	public abstract class Achievement : IDisposable
	{
		public Achievement(int uniqueId)
		{
			UniqueId = uniqueId;
			RetrieveData();
		}

		public int UniqueId { get; private set; }
		public AchievementCompletionType CompletionType { get; protected set; }
		public AchievementProgressLifetime ProgressLifetime { get; protected set; }

		private bool _processing = false;
		private int _progress;
		private AchievementStatus _status;

		public int Progress
		{
			get { return _progress; }
			set
			{
				ProgressChanged.SafeInvoke(_progress, value);
				_progress = value;
				SaveProgress();
			}
		}
		public AchievementStatus Status
		{ 
			get { return _status; }
			set
			{
				_status = value;
				SaveStatus();
				OnStatusChanged();
				StatusChanged.SafeInvoke(_status);
				if (Status == AchievementStatus.Unlocked)
				{
					EndProcessing();
				}
			}
		}

		public event Action<AchievementStatus> StatusChanged;
		public event Action<float, float> ProgressChanged;

		public virtual void Dispose()
		{
			if (_processing)
			{
				EndProcessing();
			}
		}

		public void BeginProcessing()
		{
			_processing = true;
			OnBeginProcessing();
		}

		public void EndProcessing()
		{
			OnEndProcessing();
			_processing = false;
		}

		protected virtual void OnBeginProcessing() { }

		protected virtual void OnEndProcessing() { }

		protected virtual void OnStatusChanged() { }

		private void RetrieveData()
		{
			_progress = AchievementsDataKeeper.GetProgress(UniqueId);
			_status = AchievementsDataKeeper.GetStatus(UniqueId);
		}

		private void SaveProgress()
		{
			if (ProgressLifetime == AchievementProgressLifetime.Permanent)
			{
				AchievementsDataKeeper.SaveProgress(UniqueId, Progress);
			}
		}

		private void SaveStatus()
		{
			AchievementsDataKeeper.SaveStatus(UniqueId, Status);
		}
	}

	public static class AchievementsDataKeeper
	{
		private const string CorePrefix = "ACHIEV_";
		private const string ProgressPrefix = CorePrefix + "PR_";
		private const string StatusPrefix = CorePrefix + "ST_";

		public static AchievementStatus GetStatus(Int32 id)
		{
			return (AchievementStatus)PlayerPrefs.GetInt(StatusPrefix + id);
		}

		public static Int32 GetProgress(Int32 id)
		{
			return PlayerPrefs.GetInt(ProgressPrefix + id);
		}

		public static void SaveProgress(Int32 id, Int32 progress)
		{
			PlayerPrefs.SetInt(ProgressPrefix + id, progress);
		}

		public static void SaveStatus(Int32 id, AchievementStatus status)
		{
			PlayerPrefs.SetInt(StatusPrefix + id, (Int32)status);
		}
	}

}

namespace com.fenvito.blackbox.Framework.Achievements
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using Utils;

	public static class AchievementsManager
	{
		private static readonly Dictionary<Type, Achievement> Achievements = new Dictionary<Type, Achievement>();

		public static void Initialize()
		{
			var achievementTypes = GetAllAchievementTypes();
			foreach (var achievementType in achievementTypes)
			{
				var achieve = Activator.CreateInstance(achievementType) as Achievement;
				if (achieve.Status != AchievementStatus.Unlocked)
					achieve.BeginProcessing();
				Achievements.Add(achievementType, achieve);
			}
		}

		public static T GetAchievement<T>() where T : Achievement
		{
			return GetAchievement(typeof(T)) as T;
		}

		public static Achievement GetAchievement(Type achievementType)
		{
			Achievement achievement;
			if (Achievements.TryGetValue(achievementType, out achievement))
			{
				return achievement;
			}
			return null;
		}

		public static Achievement[] GetAllAchievements()
		{
			return Achievements.Values.ToArray();
		}

		private static Type[] GetAllAchievementTypes()
		{
			var all = AppDomain.CurrentDomain.GetAssemblies().SelectMany(s => s.GetTypes());
			var baseType = typeof (Achievement);
			return all.Where(p => baseType.IsAssignableFrom(p) && !p.IsInterface && !p.IsAbstract).ToArray();
		}
	}
}

namespace com.fenvito.blackbox.Framework.Animations
{
	using UnityEngine;
	using System;

	public static class AnimatorExtensions
	{
		public static AnimatorStateHandler GetStateHandler(this Animator animator, string stateName)
		{
			var handlers = animator.GetBehaviours<AnimatorStateHandler>();
			if (handlers != null)
			{
				return Array.Find(handlers, h => h.StateName == stateName);
			}
			return null;
		}
	}
}
