/*
 * Reads clipboard text from a Java ClipboardManager created with the current activity on first
 * use.
 */
using UnityEngine;

using com.fenvito.blackbox.Utils;

namespace com.fenvito.blackbox.PlatformToolkit.Android
{
	public class AndroidClipboardManager : AndroidContextualObject, IClipboardManager
	{
		protected override string ClassName => "com.fenvito.systemutils.ClipboardManager";
		
		public string GetClippedText()
		{
			return Instance.Call<string>("GetClippedText");
		}
	}
}
