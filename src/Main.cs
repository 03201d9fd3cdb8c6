/*
 * On Android only, Start builds the battery, volume, environment, settings, clipboard, screenshot
 * and camera tools plus a sound amplitude sampler, and every Update polls whichever exist and
 * writes their readings into the assigned Text labels. On any other platform those fields stay
 * null, so each Update block is skipped and the volume and camera methods do nothing. The
 * screenshot tool reports through OnScreenshotTaken, which only stores a time string; Update shows
 * it later. OnDestroy ends sampling and screenshot listening, then disposes each tool.
 */
using System;
using com.fenvito.blackbox.PlatformToolkit;
using com.fenvito.blackbox.PlatformToolkit.Android;
using com.fenvito.blackbox.PlatformToolkit.Tests;
using UnityEngine;
using UnityEngine.UI;

namespace com.fenvito.blackbox
{
    public class Main : MonoBehaviour
    {
        public Text ChargeLevelLabel;
        public Text IsChargingLabel;

        public Text VolumeLabel;
        public Text ScreenBrightnessLebel;
        public Text HeadsetStatusLabel;
        public Text LightIntensityLabel;
        public Text WifiLabel;
        public Text BluetoothLabel;
        public Text MobileDataLabel;
        public Text FlightModeLabel;

        public Text ClippedTextLabel;

        public Text ScreenshotsPathLabel;

        public Text AccelerometerDataLabel;
        public Text GyroscopeDataLabel;

        public Text SoundAmplitudeLabel;

        public Text CameraExposureLabel;

        private IBatteryMonitor _batteryMonitor;
        private IVolumeManager _volumeManager;
        private ISettingsMonitor _settingsMonitor;
        private IEnvironmentMonitor _environmentMonitor;
        private IClipboardManager _clipboardManager;
        private IScreenshotMonitor _screenshotMonitor;
        private ICameraMonitor _cameraMonitor;

        private SoundAmplitudeTest _soundAmplitudeTest;

        /// <summary>
        /// Empty means no screenshot has been seen yet; Update leaves the screenshot label
        /// untouched until OnScreenshotTaken fills this.
        /// </summary>
        private string _lastScreenshotTime = string.Empty;

        /// <summary>
        /// Flipped by every SwitchCamera call before it is passed on, so the first call passes
        /// true.
        /// </summary>
        private bool _cameraFacing = false;

        private void Start()
        {
            // The tools are constructed directly here, so every field below stays null on other
            // platforms.
            if (Application.platform == RuntimePlatform.Android)
            {
                _batteryMonitor = new AndroidBatteryMonitor();
                _volumeManager = new AndroidVolumeManager();
                _environmentMonitor = new AndroidEnvironmentMonitor();
                _settingsMonitor = new AndroidSettingsMonitor();
                _clipboardManager = new AndroidClipboardManager();
                _soundAmplitudeTest = new SoundAmplitudeTest();
                _soundAmplitudeTest.Begin();
                _screenshotMonitor = new AndroidScreenshotMonitor();
                _screenshotMonitor.StartListening();
                // The callback only records the time; the label is refreshed on the next Update.
                _screenshotMonitor.SetCallback(OnScreenshotTaken);
                _cameraMonitor = new AndroidCameraMonitor();
            }

            // This runs on every platform, but Input.gyro.attitude is only read inside the
            // environment block of Update, which runs on Android alone.
            Input.gyro.enabled = true;
        }

        private void Update()
        {
            if(_batteryMonitor != null)
            {
                // The charge level is treated as a fraction: 0.85 shows as 85. There is no format
                // specifier, so a fraction such as 0.853 shows decimals.
                ChargeLevelLabel.text = string.Format("Charge Level: {0}%", _batteryMonitor.GetChargeLevel() * 100);
                IsChargingLabel.text = string.Format("Is Charging: {0}", _batteryMonitor.IsCharging());
            }

            if(_settingsMonitor != null)
            {
                // N0 rounds to a whole number with group separators, so 0.456 shows as 46%.
                ScreenBrightnessLebel.text = string.Format("Screen Brightness: {0:N0}%", _settingsMonitor.GetScreenBrightness()*100);
                BluetoothLabel.text = string.Format("Bluetooth: {0}", _settingsMonitor.IsBluetoothEnabled() ? "ON" : "OFF");
                WifiLabel.text = string.Format("Wi-Fi: {0}", _settingsMonitor.IsWifiEnabled() ? "ON" : "OFF");
                MobileDataLabel.text = string.Format("Mobile Data: {0}", _settingsMonitor.IsMobileDataEnabled() ? "ON" : "OFF");
                FlightModeLabel.text = string.Format("Flight Mode: {0}", _settingsMonitor.IsFlightModeEnabled() ? "ON" : "OFF");
            }

            if(_volumeManager != null)
            {
                VolumeLabel.text = string.Format("Volume: {0:N0}%", _volumeManager.GetVolume()*100);
                HeadsetStatusLabel.text = string.Format("Headset is plugged in: {0}", _volumeManager.IsHeadsetPlugged());
            }

            if(_environmentMonitor != null)
            {
                // N without a count uses the culture's default of two decimals, so 12.3456 shows
                // as 12.35 lux.
                LightIntensityLabel.text = string.Format("Light Intensity: {0:N} lux", _environmentMonitor.GetLightIntensity());
                AccelerometerDataLabel.text = string.Format("Acceleration (Unity): {0}\nOrientation (Unity): {1}", Input.acceleration, Input.gyro.attitude);
                // GetOrientation is read twice; the second copy is multiplied by Mathf.Rad2Deg, so
                // that line treats the reading as radians and shows degrees.
                GyroscopeDataLabel.text = string.Format("Gyroscope Data\n-Orientation: {0}\n-Orientation (Angles): {1}\n-Acceleration (Raw): {2}\n",
                    _environmentMonitor.GetOrientation(), _environmentMonitor.GetOrientation()*Mathf.Rad2Deg, _environmentMonitor.GetAcceleration());
            }

            if(_clipboardManager != null)
            {
                ClippedTextLabel.text = string.Format("Clipped Text: {0}", _clipboardManager.GetClippedText());
            }

            // The label is never cleared, so after the first screenshot it keeps the last time
            // shown.
            if(_screenshotMonitor != null && !String.IsNullOrEmpty(_lastScreenshotTime))
            {
                ScreenshotsPathLabel.text = string.Format("Last Screenshot Time: {0}", _lastScreenshotTime);
            }

            if(_soundAmplitudeTest != null)
            {
                // Each call adds one sample to the running min, max and average, so these stats
                // cover every frame since Begin.
                SoundAmplitudeLabel.text = _soundAmplitudeTest.Sample();
            }

            if(_cameraMonitor != null)
            {
            }
        }

        private void OnScreenshotTaken()
        {
            // The leading newline puts the time on its own line under the label prefix. TimeOfDay
            // is a TimeSpan, so it prints as hh:mm:ss.fffffff.
            _lastScreenshotTime = "\n" + DateTime.Now.TimeOfDay;
        }

        public void RaiseVolume()
        {
            if(_volumeManager != null)
            {
                _volumeManager.RaiseVolume();
            }
        }

        public void LowerVolume()
        {
            if (_volumeManager != null)
            {
                _volumeManager.LowerVolume();
            }
        }

        public void SwitchCamera()
        {
            // The flag flips even when no camera tool exists, so the next call on Android passes
            // the opposite value.
            _cameraFacing = !_cameraFacing;
            if (_cameraMonitor != null)
            {
                _cameraMonitor.ActivateCamera(_cameraFacing);
            }
        }

        /// <summary>
        /// Stops the microphone sampling and the screenshot listener that Start began, and releases
        /// the tools (the camera is switched off).
        /// </summary>
        private void OnDestroy()
        {
            if (_soundAmplitudeTest != null) 
            {
                _soundAmplitudeTest.End();
            }

            if(_screenshotMonitor != null)
            {
                _screenshotMonitor.StopListening();
            }

            // The null-conditional calls skip tools that Start never created, so teardown works
            // off Android too.
            _batteryMonitor?.Dispose();
            _volumeManager?.Dispose();
            _environmentMonitor?.Dispose();
            _settingsMonitor?.Dispose();
            _clipboardManager?.Dispose();
            _screenshotMonitor?.Dispose();
            _cameraMonitor?.Dispose();
        }
    }
}
