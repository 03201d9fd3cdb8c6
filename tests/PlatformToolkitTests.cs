using System;
using com.fenvito.blackbox.PlatformToolkit;
using com.fenvito.blackbox.PlatformToolkit.Android;
using com.fenvito.blackbox.Utils;
using UnityEngine.StandIn;
using Xunit;

namespace Tests
{
    [Collection("In process")]
    public class PlatformToolkitTests
    {
        [Theory]
        [InlineData(typeof(IVolumeManager), typeof(AndroidVolumeManager))]
        [InlineData(typeof(IKeyInputMonitor), typeof(AndroidKeyInputMonitor))]
        [InlineData(typeof(IEnvironmentMonitor), typeof(AndroidEnvironmentMonitor))]
        [InlineData(typeof(ISettingsMonitor), typeof(AndroidSettingsMonitor))]
        [InlineData(typeof(IScreenshotMonitor), typeof(AndroidScreenshotMonitor))]
        [InlineData(typeof(ISoundMeter), typeof(AndroidSoundMeter))]
        [InlineData(typeof(ICameraMonitor), typeof(AndroidCameraMonitor))]
        [InlineData(typeof(ITelephonyMonitor), typeof(AndroidTelephonyMonitor))]
        [InlineData(typeof(IBatteryMonitor), typeof(AndroidBatteryMonitor))]
        [InlineData(typeof(IPermissionsManager), typeof(AndroidPermissionsManager))]
        [InlineData(typeof(ILaunchMonitor), typeof(AndroidLaunchMonitor))]
        [InlineData(typeof(ISpeechRecognizer), typeof(AndroidSpeechRecognizer))]
        [InlineData(typeof(IShutdownMonitor), typeof(AndroidShutdownMonitor))]
        [InlineData(typeof(IClipboardManager), typeof(AndroidClipboardManager))]
        [InlineData(typeof(IContactsMonitor), typeof(AndroidContactsMonitor))]
        [InlineData(typeof(ICallsMonitor), typeof(AndroidCallsMonitor))]
        public void PlatformToolsHandsTheAndroidToolOfEachInterface(Type tool, Type android)
        {
            var created = typeof(PlatformTools).GetMethod("Create").MakeGenericMethod(tool).Invoke(null, null);

            Assert.IsType(android, created);
        }

        [Fact]
        public void TheMovingAverageKeepsOnlyTheSamplesOfItsWindow()
        {
            var averager = new FloatAverager(0.5f);
            averager.AddSample(1f);
            averager.AddSample(3f);
            Assert.Equal(2f, averager.Value);

            for (int i = 0; i < 36; i++)
            {
                Runtime.Frame();
            }
            averager.AddSample(7f);

            Assert.Equal(7f, averager.Value);
        }
    }
}
