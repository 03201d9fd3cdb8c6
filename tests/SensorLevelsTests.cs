/*
 * Plays the sound, speech, camera, screenshot and gesture levels from a save with the tutorial
 * done. Play runs the commands, parses the save and then deletes the save folder. AssertCompleted
 * checks that each listed challenge is logged after the one before it and saved as complete, and
 * that the level's completion comes after all of them. Grant, Amplitude and the constants build
 * host commands: Grant fires a permission callback, Amplitude sets the sound meter's reading,
 * Screenshot fires the screenshot callback and Scan sets the text the scanner sees.
 */
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests
{
    /// <summary>Levels of sound, speech, camera, screenshots and gestures, opened from their map boxes and played through the host.</summary>
    public class SensorLevelsTests
    {
        private const string Boxes = "MapCanvas/Map/MapContent/Boxes/";
        private const string Hints = "ScreensCanvas/HintScreen/";
        private const string Screenshot = "fire com.fenvito.systemutils.ScreenshotMonitor setCallback";
        private const string Scan = "set BarcodeScanner.Scanner.Scanner.SeenText ";

        /// <summary>
        /// Internal, so MotionLevelsTests uses it too.
        /// </summary>
        internal static string Grant(string permission) =>
            "fire com.fenvito.systemutils.PermissionRequestListener onPermissionGranted android.permission." + permission;

        /// <summary>
        /// The value is formatted with double's default ToString, which follows the current
        /// culture.
        /// </summary>
        private static string Amplitude(double value) => "device com.fenvito.systemutils.SoundMeter getAmplitude " + value;

        /// <summary>A run on a save with the tutorial done and these packs bought; the save it leaves.</summary>
        private static string Play(int[] packs, out JObject saved, params string[] commands)
        {
            var data = HostRun.SavedGame(new { InitialTutorialComplete = true, BoughtLevelPacks = packs });
            try
            {
                // The save is parsed before the finally block deletes the folder, so the caller
                // gets both output and save even though the folder is gone; a failing run still
                // has its folder removed.
                var output = HostRun.RunIn(data, "game", commands);
                saved = HostRun.Save(data);
                return output;
            }
            finally
            {
                Directory.Delete(data, true);
            }
        }

        /// <summary>The challenges completed in this order and saved, then the level completed.</summary>
        private static void AssertCompleted(string output, JObject saved, int levelId, params int[] challenges)
        {
            // Each challenge must be logged strictly after the previous one, and the first after
            // the output's opening character.
            var at = 0;
            foreach (var id in challenges)
            {
                // The comma after the id keeps 1600 from matching a longer id such as 16000; the
                // comparison is ordinal.
                var next = output.IndexOf("analytics: ChallengeCompleted {Id=" + id + ",", System.StringComparison.Ordinal);
                Assert.True(next > at, "challenge " + id + " in order");
                at = next;
                Assert.Contains(saved["Challenges"], c => (int)c["Id"] == id && (bool)c["Complete"]);
            }
            // The level's completion must come after the last challenge in the list.
            Assert.True(output.IndexOf("analytics: LevelCompleted {Id=" + levelId + ",", System.StringComparison.Ordinal) > at);
        }

        [Fact]
        public void NoiseIntensityHearsSilenceThenAVoiceThenALoudNoise()
        {
            // The permission is granted before the box is tapped. The 6.5 s wait passes as
            // silence, then amplitudes 3.5 and 9 follow.
            var output = Play(new[] { 1 }, out var saved,
                "frames 3", Grant("RECORD_AUDIO"), "wait 1", "tap " + Boxes + "Box_1600", "wait 6.5",
                Amplitude(3.5), "wait 0.5", Amplitude(9), "wait 0.5");

            AssertCompleted(output, saved, 16, 1600, 1601, 1602);
        }

        [Fact]
        public void ToyWindmillTurnsOnABlowThatLasts2Point5Seconds()
        {
            // Amplitude 6 is held: Finished still reads False at 2 s, and the completion comes by
            // 2.6 s.
            var output = Play(new[] { 1 }, out var saved,
                "frames 3", Grant("RECORD_AUDIO"), "wait 1", "tap " + Boxes + "Box_3200", "wait 1",
                Amplitude(6), "wait 2", "call LevelCanvas/ToyWindmill(Clone)/Content/Boxes/Box GetBool Finished", "wait 0.6");

            Assert.Contains("False\n", output);
            AssertCompleted(output, saved, 32, 3200);
        }

        [Fact]
        public void SayAppNameNeedsARecogniserAndTheInternetThenHearsOrbita()
        {
            // Shared opening. The first run reports no recogniser, so it stops at the no-speech
            // dialog and its save is discarded.
            var open = new[] { "frames 3", Grant("RECORD_AUDIO"), "wait 1", "tap " + Boxes + "Box_2400", "wait 2", "show" };
            Assert.Contains("Title: NO SPEECH RECOGNITION", Play(new[] { 1 }, out _, open));

            // With a recogniser but no internet, the internet dialog shows. Once the internet
            // returns, a two-word result containing Orbita completes the level.
            var output = Play(new[] { 1 }, out var saved, new[]
            {
                "device com.fenvito.systemutils.speech.ContinuousRecognizer isRecognitionSupported true",
                "set Application.internetReachability NotReachable",
            }.Concat(open).Concat(new[]
            {
                "set Application.internetReachability ReachableViaLocalAreaNetwork", "wait 1.2",
                "device words size 2", "device words get 0 hello", "device words get 1 Orbita",
                "fire com.fenvito.systemutils.speech.RecognizerListener onResult words", "frames 2",
            }).ToArray());

            Assert.Contains("Message: This level needs an internet connection.", output);
            AssertCompleted(output, saved, 24, 2400);
        }

        [Fact]
        public void QrBackScanTakesEachPartsKeyInTurnAndRetriesAWrongOneASecondLater()
        {
            // 24 scans cycle through blackbox-1 to blackbox-4, about 1.05 s apart.
            var keys = Enumerable.Range(0, 24).SelectMany(i => new[] { Scan + "blackbox-" + (i % 4 + 1), "wait 1.05" });
            var output = Play(new[] { 3 }, out var saved,
                new[] { "frames 3", Grant("CAMERA"), "wait 1", "tap " + Boxes + "Box_2000", "wait 2" }.Concat(keys).ToArray());

            // A scan a second at most, each with its vibration.
            Assert.InRange(output.Split("Vibrate\n").Length - 1, 4, 26);
            AssertCompleted(output, saved, 20, 2000);
        }

        [Fact]
        public void QrFaceScanRetriesAWrongCodeEachSecondAndTakesItsWord()
        {
            // One scan of a differently cased code, then 1.5 s later the matching one.
            var output = Play(new[] { 3 }, out var saved,
                "frames 3", Grant("CAMERA"), "wait 1", "tap " + Boxes + "Box_2100", "wait 2",
                Scan + "BlackBox", "wait 1.5", Scan + "blackbox", "wait 1");

            // Exactly three vibrations over the two scans and the waits.
            Assert.Equal(3, output.Split("Vibrate\n").Length - 1);
            AssertCompleted(output, saved, 21, 2100);
        }

        [Fact]
        public void IngameScreenshotTakesAScreenshotInTheLevel()
        {
            var output = Play(new[] { 2 }, out var saved,
                "frames 3", Grant("READ_EXTERNAL_STORAGE"), Grant("WRITE_EXTERNAL_STORAGE"), "wait 1",
                "tap " + Boxes + "Box_1100", "wait 1", Screenshot, "frames 2");

            AssertCompleted(output, saved, 11, 1100);
        }

        [Fact]
        public void MapScreenshotTakesItsBoxHeldAtTheViewsCentre()
        {
            // A screenshot before the -128 drag, another 0.5 s into the glide, and a last one 0.7
            // s later.
            var output = Play(new[] { 2 }, out var saved,
                "frames 3", Grant("READ_EXTERNAL_STORAGE"), Grant("WRITE_EXTERNAL_STORAGE"), "wait 1",
                Screenshot, "drag MapCanvas/Map -128 0", "wait 0.5", Screenshot, "wait 0.7", Screenshot, "frames 2");

            Assert.Contains("fired 0\nfired 0\n", output);
            Assert.EndsWith("ScreenshotMonitor.stop()\n", output);
            AssertCompleted(output, saved, 14, 1400);
        }

        [Fact]
        public void HintsToCodeTakesItsSwipeCodeOnTheHintCards()
        {
            // Eight card swipes, left, left, right, right, right, left, left, right, each given
            // half a second.
            var swipes = new[] { -600, -600, 600, 600, 600, -600, -600, 600 }.SelectMany(dx => new[] { "drag " + Hints + "Cards " + dx + " 0", "wait 0.5" });
            var output = Play(new[] { 1 }, out var saved, new[]
            {
                "frames 3", "tap " + Boxes + "Box_900", "wait 3", "call GenericDialog Hide", "wait 1",
                "tap LevelCanvas/HintsToCode(Clone)/Content/Boxes/Box", "wait 2",
            }.Concat(swipes).Concat(new[] { "tap " + Hints + "CloseButton", "wait 1" }).ToArray());

            AssertCompleted(output, saved, 9, 900);
        }

        [Fact]
        public void RateUsOpensAfterTheLevelsOfItsBoxesInOrder()
        {
            // Each entry is "box id, level name". The name builds the path of that level's
            // transition, which is tapped twice, three frames apart, to leave.
            var levels = new[] { "2500 ShakeThreeTimes", "3100 TiltMaster", "500 DontTouch10Sec", "100 ScreenBrightness" }.Select(l => l.Split(' ')).SelectMany(l =>
            {
                var back = "tap LevelCanvas/" + l[1] + "(Clone)/Transition/LevelTransitionGroup/TouchEventsProvider";
                return new[] { "tap " + Boxes + "Box_" + l[0], "wait 1", back, "frames 3", back, "wait 2" };
            });
            // No packs are bought. The RateUs blocker's dialog is accepted, the four levels are
            // played and left in order, and then Box_2200 is tapped.
            var output = Play(new int[0], out var saved, new[]
            {
                "frames 3", "tap MapCanvas/Map/MapContent/Blockers/Blocker_RateUs", "wait 2",
                "tap DialogCanvas/GenericDialog(Clone)/Content/GeneralButton", "wait 1",
            }.Concat(levels).Concat(new[] { "tap " + Boxes + "Box_2200", "wait 1" }).ToArray());

            AssertCompleted(output, saved, 22, 2200);
        }
    }
}
