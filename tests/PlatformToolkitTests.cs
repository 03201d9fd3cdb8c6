/*
 * Runs in process against the toolkit types directly, without the host. One test calls
 * PlatformTools.Create for each toolkit interface and checks that it gives the Android
 * implementation. The other feeds a FloatAverager samples and advances time with Runtime.Frame to
 * check that old samples leave the window.
 */
using System;
using com.fenvito.blackbox.PlatformToolkit;
using com.fenvito.blackbox.PlatformToolkit.Android;
using com.fenvito.blackbox.Utils;
using UnityEngine.StandIn;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Classes in the same xUnit collection don't run in parallel with each other, which matters
    /// because Runtime.Frame advances shared state.
    /// </summary>
    [Collection("In process")]
    public class PlatformToolkitTests
    {
        [Fact]
        public void PlatformToolsHandsTheAndroidToolOfEachInterface()
        {
            var tools = new[]
            {
                (typeof(IVolumeManager), typeof(AndroidVolumeManager)), (typeof(IKeyInputMonitor), typeof(AndroidKeyInputMonitor)),
                (typeof(IEnvironmentMonitor), typeof(AndroidEnvironmentMonitor)), (typeof(ISettingsMonitor), typeof(AndroidSettingsMonitor)),
                (typeof(IScreenshotMonitor), typeof(AndroidScreenshotMonitor)), (typeof(ISoundMeter), typeof(AndroidSoundMeter)),
                (typeof(ICameraMonitor), typeof(AndroidCameraMonitor)), (typeof(ITelephonyMonitor), typeof(AndroidTelephonyMonitor)),
                (typeof(IBatteryMonitor), typeof(AndroidBatteryMonitor)), (typeof(IPermissionsManager), typeof(AndroidPermissionsManager)),
                (typeof(ILaunchMonitor), typeof(AndroidLaunchMonitor)), (typeof(ISpeechRecognizer), typeof(AndroidSpeechRecognizer)),
                (typeof(IShutdownMonitor), typeof(AndroidShutdownMonitor)), (typeof(IClipboardManager), typeof(AndroidClipboardManager)),
                (typeof(IContactsMonitor), typeof(AndroidContactsMonitor)), (typeof(ICallsMonitor), typeof(AndroidCallsMonitor)),
            };

            foreach (var (tool, android) in tools)
            {
                // Create is generic and takes no arguments, so it is built for each interface with
                // MakeGenericMethod and invoked as a static method with no target.
                Assert.IsType(android, typeof(PlatformTools).GetMethod("Create").MakeGenericMethod(tool).Invoke(null, null));
            }
        }

        [Fact]
        public void TheMovingAverageKeepsOnlyTheSamplesOfItsWindow()
        {
            // Two samples added in the same frame average to (1 + 3) / 2 = 2.
            var averager = new FloatAverager(0.5f);
            averager.AddSample(1f);
            averager.AddSample(3f);
            Assert.Equal(2f, averager.Value);

            // After 36 frames both earlier samples have left the window, so the new sample alone
            // sets the value to 7.
            for (int i = 0; i < 36; i++)
            {
                Runtime.Frame();
            }
            averager.AddSample(7f);

            Assert.Equal(7f, averager.Value);
        }
    }
}
