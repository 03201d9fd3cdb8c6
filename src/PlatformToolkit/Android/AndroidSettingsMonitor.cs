/*
 * Reads device settings by calling same-named methods on a native settings monitor object and
 * returns each Java result directly.
 */
using UnityEngine;

namespace com.fenvito.blackbox.PlatformToolkit.Android
{
    public class AndroidSettingsMonitor : AndroidContextualObject, ISettingsMonitor
    {
        protected override string ClassName => "com.fenvito.systemutils.SettingsMonitor";

        /// <summary>
        /// The Java method names are passed as strings and must match the native casing exactly,
        /// which is why some start upper case and others lower case.
        /// </summary>
        public float GetScreenBrightness()
        {
            return Instance.Call<float>("GetScreenBrightness");
        }

        public bool IsBluetoothEnabled()
        {
            return Instance.Call<bool>("IsBluetoothEnabled");
        }

        public bool IsWifiEnabled()
        {
            return Instance.Call<bool>("IsWifiEnabled");
        }

        public bool IsMobileDataEnabled()
        {
            return Instance.Call<bool>("IsMobileDataEnabled");
        }

        public bool IsFlightModeEnabled()
        {
            return Instance.Call<bool>("IsFlightModeEnabled");
        }

        /// <summary>
        /// The brightness limits come back as integers, unlike GetScreenBrightness, which returns a
        /// float.
        /// </summary>
        public int getScreenBrightnessMinimum()
        {
            return Instance.Call<int>("getScreenBrightnessMinimum");
        }
        
        public int getScreenBrightnessMaximum()
        {
            return Instance.Call<int>("getScreenBrightnessMaximum");
        }
    }
}
