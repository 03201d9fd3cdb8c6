/*
 * Checks the levels that react to phone settings, battery and volume, each run through the host on
 * a save past the tutorial with the first pack bought. Play sets the phone's starting value before
 * anything else, grants the Wi-Fi state permission and opens the level from its box. It returns
 * the output, the parsed save and the data folder, and AssertCompleted checks the analytics order
 * against the save. Several levels look at a setting only when the app regains focus, so those
 * tests change it while focus is lost.
 */
using System.Globalization;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests
{
    /// <summary>The levels that read the phone's settings, opened from their map boxes in the game scene.</summary>
    public class SettingsLevelsTests
    {
        /// <summary>
        /// Prefixes of device commands that set what the settings, battery and volume services
        /// report; the method and value follow.
        /// </summary>
        private const string Settings = "device com.fenvito.systemutils.SettingsMonitor ";
        private const string Battery = "device com.fenvito.systemutils.BatteryMonitor ";
        private const string Volume = "device com.fenvito.systemutils.VolumeManager ";
        /// <summary>
        /// The tutorial overlay's target, tapped in the first-run test to move through tutorial
        /// steps.
        /// </summary>
        private const string Target = "tap TutorialCanvas/TutorialShadowRoot/TutorialShadow/BlockingOverlay/Target";

        /// <summary>A run on a save past the tutorial with the Discovery pack bought and the Wi-Fi state permission granted: the phone's start value, then the level opened from its box.</summary>
        private static (string output, JObject save, string data) Play(int box, string start, params string[] commands)
        {
            var data = HostRun.SavedGame(new { InitialTutorialComplete = true, BoughtLevelPacks = new[] { 1 } });
            // The start value is the first command, so the level reads it from its first frame;
            // wait 1 lets the level open before the test's commands run.
            var output = HostRun.RunIn(data, "game", new[] { start, SensorLevelsTests.Grant("ACCESS_WIFI_STATE"), "frames 3", "tap MapCanvas/Map/MapContent/Boxes/Box_" + box, "wait 1" }.Concat(commands).ToArray());
            return (output, HostRun.Save(data), data);
        }

        private static void AssertCompleted((string output, JObject save, string data) run, int level, params int[] challenges)
        {
            // First index of each challenge's completion line; the trailing comma keeps Id=100
            // from matching Id=1000.
            var positions = challenges.Select(c => run.output.IndexOf("analytics: ChallengeCompleted {Id=" + c + ",")).ToArray();
            Assert.DoesNotContain(-1, positions);
            // Completions must appear in the same order as the challenges are listed.
            Assert.Equal(positions.OrderBy(p => p), positions);
            // A missing level completion gives -1 and fails the comparison; at least one challenge
            // must be passed, or Last throws.
            Assert.True(run.output.IndexOf("analytics: LevelCompleted {Id=" + level + ",") > positions.Last());
            Assert.All(challenges, c => Assert.True((bool)run.save["Challenges"].First(d => (int)d["Id"] == c)["Complete"]));
            Assert.DoesNotContain("Exception", run.output);
        }

        [Fact]
        public void WifiSwitchedWhileAwayCompletesWhenFocusReturns()
        {
            // Wi-Fi is switched on while focus is away, and the completion is looked for after
            // focus returns and 1.5 s pass.
            var run = Play(3000, Settings + "IsWifiEnabled false", "focus false", Settings + "IsWifiEnabled true", "frames 3", "focus true", "wait 1.5");
            AssertCompleted(run, 30, 3000);
        }

        [Fact]
        public void BluetoothSwitchedBackBeforeFocusReturnsDoesNotCount()
        {
            // The first away spell ends with Bluetooth back off, so the query prints False; the
            // second ends with it on and completes the level.
            var run = Play(2800, Settings + "IsBluetoothEnabled false",
                "focus false", Settings + "IsBluetoothEnabled true", "frames 2", Settings + "IsBluetoothEnabled false", "focus true", "frames 3",
                "call LevelCanvas/SwitchBluetooth(Clone)/Content/Boxes/Box GetBool Finished",
                "focus false", Settings + "IsBluetoothEnabled true", "frames 2", "focus true", "frames 2");
            // The number of parts from Split, minus one, is the count of completions: exactly one.
            Assert.Equal(1, run.output.Split("ChallengeCompleted {Id=2800,").Length - 1);
            Assert.True(run.output.IndexOf("False\n") < run.output.IndexOf("ChallengeCompleted {Id=2800,"));
            AssertCompleted(run, 28, 2800);
        }

        [Fact]
        public void FlightModeOnSwingsThePlaneUnderTheCloud()
        {
            // Flight mode is turned on while away; 2.5 s after focus returns, the plane has ended
            // its move at y -250.
            var run = Play(2900, Settings + "IsFlightModeEnabled false", "focus false", Settings + "IsFlightModeEnabled true", "frames 3", "focus true", "wait 2.5",
                "call LevelCanvas/SwitchFlightMode(Clone)/Content/Sky/Plane get_localPosition");
            Assert.Contains("(0.00, -250.00, 0.00)", run.output);
            AssertCompleted(run, 29, 2900);
        }

        [Fact]
        public void AFirstRunGoesOnInScreenBrightnessWithItsTutorialDialogsToDarkThenBright()
        {
            // A fresh data folder, so the first-run tutorial plays instead of the map.
            var data = HostRun.NewDataFolder();
            // The acceleration reading and then rest, the GenericDialog Hide calls and the target
            // taps step through the tutorial; brightness then drops to 0.01 while away and rises
            // to 0.99 after focus returns.
            var output = HostRun.RunIn(data, "game",
                Settings + "GetScreenBrightness 0.5", "frames 5",
                "input acceleration 2.5 1.5 -1", "frames 1", "input acceleration 0 0 -1", "wait 7",
                "tap LevelCanvas/Tutorial(Clone)", "wait 2", "show", "call GenericDialog Hide", "wait 1", "call GenericDialog Hide", "wait 2",
                "show", "call GenericDialog Hide", "wait 2", Target, "wait 2",
                "show", Target, "wait 2", "show", Target, "wait 6", "show",
                "focus false", Settings + "GetScreenBrightness 0.01", "frames 2", "focus true", "frames 2",
                Settings + "GetScreenBrightness 0.99", "wait 6",
                "tap LevelCanvas/ScreenBrightness(Clone)/Transition/LevelTransitionGroup/TouchEventsProvider", "frames 3",
                "tap LevelCanvas/ScreenBrightness(Clone)/Transition/LevelTransitionGroup/TouchEventsProvider", "wait 2",
                "show", "call FueTutorialController get_InProgress");

            // Index of the first occurrence of each dialog text, looked up as i - 1 in the fixed
            // list; all seven must appear, in this order.
            var dialogs = Enumerable.Range(1, 7).Select(i => output.IndexOf(new[]
            {
                "Welcome home!", "This is the map.", "Stuck? Tap a box", "Close the hints", "Your phone itself", "Come back to the game", "Well done!",
            }[i - 1])).ToArray();
            Assert.DoesNotContain(-1, dialogs);
            Assert.Equal(dialogs.OrderBy(p => p), dialogs);
            Assert.Contains("analytics: HintsOpened {ChallegenId=100", output);
            // The last query reports that the tutorial is no longer in progress.
            Assert.EndsWith("False\n", output);
            Assert.True((bool)HostRun.Save(data)["InitialTutorialComplete"]);
            // Challenges 0, 100 and 101 must complete in that order before level 1.
            AssertCompleted((output, HostRun.Save(data), data), 1, 0, 100, 101);
        }

        [Fact]
        public void GyroRevealMatchesTheBrightnessThenATiltRollsTheShapeHome()
        {
            // i from 4 to 20 gives brightness 0.20 up to 1.00 in 0.05 steps, one per frame;
            // invariant culture keeps a dot as the decimal mark.
            var sweep = Enumerable.Range(4, 17).SelectMany(i => new[] { Settings + "GetScreenBrightness " + (i * 0.05).ToString("0.00", CultureInfo.InvariantCulture), "frames 1" });
            var run = Play(800, Settings + "GetScreenBrightness 0", sweep.Concat(new[] { "wait 1", "input acceleration -0.6 0.6 -0.5", "wait 3" }).ToArray());
            AssertCompleted(run, 8, 800);
        }

        [Fact]
        public void BatteryLowThenFullThenCharging()
        {
            // Charge starts at 0.5, drops to 0.15, goes to 1 and then starts charging: challenges
            // 400, 401 and 402, in that order.
            var run = Play(400, Battery + "GetChargeLevel 0.5", Battery + "GetChargeLevel 0.15", "frames 2", Battery + "GetChargeLevel 1", "frames 2", Battery + "IsCharging true", "frames 2");
            AssertCompleted(run, 4, 400, 401, 402);
        }

        [Fact]
        public void VolumeHeadsetMaxMinThenANewVolumeDownPressAtZero()
        {
            // Device answer for whether key 25 is down; true or false follows.
            const string Key = "device com.fenvito.systemutils.KeyEventsListener isKeyDown 25 ";
            // Volume reaching zero while the key is already held leaves Box4 unfinished (False);
            // releasing and pressing again completes the last challenge.
            var run = Play(3300, Volume + "GetVolume 0.5",
                Volume + "IsHeadsetPlugged true", "frames 2", Volume + "GetVolume 1", "frames 2",
                Key + "true", Volume + "GetVolume 0", "frames 3", "call LevelCanvas/VolumeControl(Clone)/Content/Boxes/Box4 GetBool Finished",
                Key + "false", "frames 2", Key + "true", "frames 2");
            Assert.Contains("False\n", run.output);
            AssertCompleted(run, 33, 3300, 3301, 3302, 3303);
            // Completing the level also sets this achievement key to 1 in PlayerPrefs.
            Assert.Contains("\"ACHIEV_ST_0\": 1", File.ReadAllText(Path.Combine(run.data, "PlayerPrefs.json")));
        }
    }
}
