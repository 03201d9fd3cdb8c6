/*
 * Returns device settings straight from public inspector fields, with no native calls.
 */
using UnityEngine;

namespace com.fenvito.blackbox.PlatformToolkit.Dummies
{
    public class DummySettingsMonitor : DummyPlatformTool, ISettingsMonitor
    {
        public bool BluetoothEnabled;

        public bool WifiEnabled;

        public bool MobileDataEnabled;

        public bool FlightModeEnabled;
        
        /// <summary>
        /// Both limits default to 0 and are not checked against each other or against
        /// ScreenBrightness.
        /// </summary>
        public int ScreenBrightnessMaximum;
        public int ScreenBrightnessMinimum;

        /// <summary>
        /// The slider keeps the inspector value between 0 and 1; the default of 0.5 is returned
        /// until changed.
        /// </summary>
        [Range(0.0f, 1f)]
        public float ScreenBrightness = 0.5f;

        public float GetScreenBrightness()
        {
            return ScreenBrightness;
        }

        public bool IsBluetoothEnabled()
        {
            return BluetoothEnabled;
        }

        public bool IsWifiEnabled()
        {
            return WifiEnabled;
        }

        public bool IsMobileDataEnabled()
        {
            return MobileDataEnabled;
        }

        public bool IsFlightModeEnabled()
        {
            return FlightModeEnabled;
        }

        public int getScreenBrightnessMinimum()
        {
            return ScreenBrightnessMinimum;
        }

        public int getScreenBrightnessMaximum()
        {
            return ScreenBrightnessMaximum;
        }
    }
}
