/*
 * Wraps a Java KeyEventsListener. Construction enables it, IsKeyDown polls a key by its mapped
 * integer code, and Subscribe registers a KeyEventCallback proxy that Java calls with key codes.
 * Dispose disables the listener before releasing the object.
 */
using UnityEngine;
using System.Collections.Generic;

using com.fenvito.blackbox.Utils;
using System;

namespace com.fenvito.blackbox.PlatformToolkit.Android
{
	public class AndroidKeyInputMonitor : AndroidContextualObject, IKeyInputMonitor
	{
		private readonly Dictionary<KeyInputType, int> _keyCodesMapping = new Dictionary<KeyInputType, int>
		{
			{ KeyInputType.VolumeUp, 24 },
			{ KeyInputType.VolumeDown, 25 },
			{ KeyInputType.Power, 26 },
		};

		protected override string ClassName => "com.fenvito.systemutils.KeyEventsListener";
		
		public AndroidKeyInputMonitor()
		{
			Instance.Call("enable");
		}
		
		public void Subscribe(KeyEventCallback callback)
		{
			Instance.Call("subscribe", callback);
		}
		
		public bool IsKeyDown(KeyInputType key)
		{
			// An unmapped key leaves keyCode at 0, which is still sent to Java.
			_keyCodesMapping.TryGetValue(key, out int keyCode);
			return Instance.Call<bool>("isKeyDown", keyCode);
		}

		public override void Dispose()
		{
			Instance.Call("disable");

			base.Dispose();
		}
		
		public class KeyEventCallback : AndroidJavaProxy
		{
			/// <summary>
			/// Starting with empty handlers means raising these events never hits a null delegate.
			/// </summary>
			public event Action<int> KeyDown = (a) => { };
			public event Action<int> KeyUp = (a) => { };
			
			/// <summary>
			/// Binds the proxy to the named Java interface. Java reaches OnKeyDown and OnKeyUp by
			/// method name.
			/// </summary>
			public KeyEventCallback() : base("com.fenvito.systemutils.KeyEventCallback") { }

			public void OnKeyDown(int keyCode)
			{
				KeyDown?.Invoke(keyCode);
			}

			public void OnKeyUp(int keyCode)
			{
				KeyUp?.Invoke(keyCode);
			}
		}
	}
}
