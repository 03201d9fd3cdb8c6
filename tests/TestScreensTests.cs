/*
 * Each test passes a screen name and a script of command lines to HostRun.Run, then asserts on the
 * returned text. The order of the lines matters: readings set before a frames step appear on the
 * screen, and the taps come before the final show.
 */
using Xunit;

namespace Tests
{
    public class TestScreensTests
    {
        /// <summary>
        /// Prefix joined to the class names that the device and fire lines address.
        /// </summary>
        private const string Systemutils = "com.fenvito.systemutils.";

        [Fact]
        public void DiagnosticsShowsTheDeviceReadingsAndReachesIt()
        {
            var output = HostRun.Run("diagnostics",
                "device " + Systemutils + "BatteryMonitor GetChargeLevel 0.425",
                "device " + Systemutils + "SettingsMonitor IsWifiEnabled true",
                "device " + Systemutils + "ClipboardManager GetClippedText hello",
                "device " + Systemutils + "SoundMeter getAmplitude 0.2",
                "input acceleration 0 0 -1",
                "frames 2",
                "fire " + Systemutils + "ScreenshotMonitor setCallback",
                "device " + Systemutils + "SoundMeter getAmplitude 0.8",
                "frames 2",
                "tap Main/RaiseVolumeButton", "tap Main/LowerVolumeButton", "tap Main/SwitchCameraButton",
                "show");

            // The charge reading 0.425 is expected to show as 42.5%.
            Assert.Contains("Charge Level: 42.5%", output);
            Assert.Contains("Wi-Fi: ON", output);
            Assert.Contains("Clipped Text: hello", output);
            Assert.Contains("Acceleration (Unity): (0.00, 0.00, -1.00)", output);
            // Stripping four-space indentation puts the value right before its newline. Amplitudes
            // 0.2 and 0.8 arrive in separate frame batches, so min is 0.2.
            Assert.Contains("Min: 0.2\n", output.Replace("    ", ""));
            Assert.Contains("Max: 0.8\n", output.Replace("    ", ""));
            // The average is (0.2 + 0.8) / 2 = 0.5.
            Assert.Contains("Average: 0.5\n", output.Replace("    ", ""));
            // Only the hh:mm:ss shape is checked, because the actual time varies.
            Assert.Matches(@"Last Screenshot Time: \n\s*\d\d:\d\d:\d\d", output);
            // The three taps must log their calls consecutively and in tap order.
            Assert.Contains("java: " + Systemutils + "VolumeManager.RaiseVolume()\njava: " + Systemutils + "VolumeManager.LowerVolume()\njava: " + Systemutils + "CameraMonitor.activateFrontCamera()", output);
            Assert.DoesNotContain("[Exception]", output);
        }

        [Fact]
        public void KeysShowsHeldKeysAndTheEventLog()
        {
            var output = HostRun.Run("keys",
                "device " + Systemutils + "KeyEventsListener isKeyDown 25 true",
                "frames 1",
                "fire " + Systemutils + "KeyEventCallback OnKeyDown 24",
                "fire " + Systemutils + "KeyEventCallback OnKeyUp 24",
                "frames 1",
                "show");

            // Key 25 is reported as held, so it reads True. The events fired for key 24 leave
            // Volume Up False.
            Assert.Contains("Volume Down: True", output);
            Assert.Contains("Volume Up: False", output);
            Assert.Contains("Events Log: Key Down Event: 24; Key Up Event: 24; ", output);
            Assert.DoesNotContain("[Exception]", output);
        }
    }
}
