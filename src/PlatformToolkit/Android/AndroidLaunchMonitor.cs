/*
 * Reports whether the app was started from a widget by asking a Java AppLaunchMonitor, created
 * with the current activity on first use.
 */
using UnityEngine;

using com.fenvito.blackbox.Utils;

namespace com.fenvito.blackbox.PlatformToolkit.Android
{
    public class AndroidLaunchMonitor : AndroidContextualObject, ILaunchMonitor
    {
        protected override string ClassName => "com.fenvito.applauncher.AppLaunchMonitor";

        public bool IsLaunchedFromWidget()
        {
            return Instance.Call<bool>("isLaunchedFromWidget");
        }
    }
}
