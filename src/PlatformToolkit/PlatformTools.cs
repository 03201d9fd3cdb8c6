/*
 * Holds a static registry that maps each tool interface type to a factory per platform: one map
 * for Android and one for the Windows and macOS editors, both filled once by the static
 * constructor. Create<T> picks the map for Application.platform, looks up typeof(T), runs the
 * stored creator and casts the result to T. An unsupported platform or an unregistered interface
 * yields default(T), which is null for these interface types.
 */
using com.fenvito.blackbox.PlatformToolkit.Android;
using com.fenvito.blackbox.PlatformToolkit.Dummies;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace com.fenvito.blackbox.PlatformToolkit
{
    public static class PlatformTools 
	{
		/// <summary>
		/// Creators return the base interface; Create casts to the requested interface.
		/// </summary>
		private delegate IPlatformTool PlatformToolCreator();


		/// <summary>
		/// Keyed by the interface type, so lookups must use the interface and not a concrete class.
		/// </summary>
		private static readonly Dictionary<Type, PlatformToolCreator> AndroidTools = new Dictionary<Type, PlatformToolCreator>();
		private static readonly Dictionary<Type, PlatformToolCreator> EditorTools = new Dictionary<Type, PlatformToolCreator>();
		

		/// <summary>
		/// Dictionary.Add throws on a duplicate key, so registering one interface twice fails the
		/// static constructor and every later use of this class throws TypeInitializationException.
		/// </summary>
		static PlatformTools()
		{
			Register<IVolumeManager,			Android.AndroidVolumeManager, 			Dummies.DummyVolumeManager>();
            Register<IKeyInputMonitor, 			Android.AndroidKeyInputMonitor,			Dummies.DummyKeyInputMonitor>();
			Register<IEnvironmentMonitor,		Android.AndroidEnvironmentMonitor,		Dummies.DummyEnvironmentMonitor>();
			Register<ISettingsMonitor,			Android.AndroidSettingsMonitor,			Dummies.DummySettingsMonitor>();
			Register<IScreenshotMonitor,		Android.AndroidScreenshotMonitor,		Dummies.DummyScreenshotMonitor>();
			Register<ISoundMeter,				Android.AndroidSoundMeter,				Dummies.DummySoundMeter>();
			Register<ICameraMonitor,			Android.AndroidCameraMonitor,			Dummies.DummyCameraMonitor>();
			Register<ITelephonyMonitor,			Android.AndroidTelephonyMonitor,		Dummies.DummyTelephonyMonitor>();
			Register<IBatteryMonitor,			Android.AndroidBatteryMonitor,			Dummies.DummyBatteryMonitor>();
			Register<IPermissionsManager,		Android.AndroidPermissionsManager,		Dummies.DummyPermissionsManager>();
			Register<ILaunchMonitor,			Android.AndroidLaunchMonitor,			Dummies.DummyLaunchMonitor>();
			Register<ISpeechRecognizer,			Android.AndroidSpeechRecognizer,		Dummies.DummySpeechRecognizer>();
			Register<IShutdownMonitor,			Android.AndroidShutdownMonitor,			Dummies.DummyShutdownMonitor>();
			Register<IClipboardManager,			Android.AndroidClipboardManager,		Dummies.DummyClipboardManager>();
			Register<IContactsMonitor,			Android.AndroidContactsMonitor,			Dummies.DummyContactsMonitor>();
			Register<ICallsMonitor,				Android.AndroidCallsMonitor,			Dummies.DummyCallsMonitor>();
		}


		/// <summary>
		/// For example, Create&lt;IVolumeManager&gt;() on Android runs
		/// AndroidPlatformTool.Create&lt;AndroidVolumeManager&gt;, while a desktop player build
		/// gets null because GetToolsMap returns null there.
		/// </summary>
		public static T Create<T>() where T : IPlatformTool
		{
			PlatformToolCreator creator = GetToolCreator<T>();

			if (creator == null)
			{
				return default(T);
			}

			// The cast holds because Register requires both implementations to implement the
			// interface they are registered under.
			return (T)creator();
		}


		private static PlatformToolCreator GetToolCreator<T>() where T : IPlatformTool
		{
			Dictionary<Type, PlatformToolCreator> platformToolsMap = GetToolsMap(Application.platform);

			if (platformToolsMap == null)
			{
				return null;
			}

			PlatformToolCreator toolCreator;
			// When the type is missing, TryGetValue leaves toolCreator null, which Create turns
			// into default(T).
			platformToolsMap.TryGetValue(typeof(T), out toolCreator);
			return toolCreator;
		}


		private static Dictionary<Type, PlatformToolCreator> GetToolsMap(RuntimePlatform platform)
		{
			if (platform == RuntimePlatform.Android)
			{
				return AndroidTools;
			}

			// make Dummies not available in actual build (feature to remove such Dummies from build artifact might be useful)
			if (platform == RuntimePlatform.WindowsEditor || platform == RuntimePlatform.OSXEditor)
			{
				// The Linux editor and every player other than Android fall through to null.
				return EditorTools;
			}

			return null;
		}


		/// <summary>
		/// Both creators are method groups converted to the delegate. The editor implementation
		/// must be a Component, and it is built through DummyPlatformTool.
		/// </summary>
		private static void Register<T, TA, TE>() where T : IPlatformTool where TA : IPlatformTool, T, new() where TE : Component, IPlatformTool, T
		{
			Type tType = typeof(T);

			AndroidTools.Add(tType, AndroidPlatformTool.Create<TA>);
			EditorTools.Add(tType, DummyPlatformTool.Create<TE>);
		}

        // This is for implementation classes that dont have editor/dummy implementation
        private static void Register<T, TA>() where T : IPlatformTool where TA : IPlatformTool, new()
        {
            Type tType = typeof(T);

            // Only the Android map gets an entry, so Create for such an interface returns null in
            // the editor.
            AndroidTools.Add(tType, AndroidPlatformTool.Create<TA>);
        }
	}
}
