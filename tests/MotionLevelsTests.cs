/*
 * Opens the motion, compass, light and camera levels from their map boxes with the phone's sensors
 * scripted as host commands. Play sets the sensor replies before the first frames, taps the box,
 * waits one second and then runs the level's commands. Shake and Orientation build those commands.
 * Completion is checked in the analytics lines of the output and, through Complete, in the save
 * the run leaves.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests
{
    /// <summary>The levels that read motion, the compass, light and the cameras, opened from their map boxes.</summary>
    public class MotionLevelsTests
    {
        private const string Boxes = "MapCanvas/Map/MapContent/Boxes/";
        /// <summary>
        /// Device command prefix; followed by a method name and a value, it sets what the
        /// environment monitor reports.
        /// </summary>
        private const string Monitor = "device com.fenvito.systemutils.EnvironmentMonitor ";

        /// <summary>A run on a save past the tutorial with the packs given: the phone as set up, the box's level opened, then the commands.</summary>
        private static (string Output, string Data) Play(int box, int[] packs, string[] phone, params string[] commands)
        {
            // The save folder is left in place and returned, so Complete can read it after the
            // run.
            var data = HostRun.SavedGame(new { InitialTutorialComplete = true, BoughtLevelPacks = packs });
            // The phone commands go before "frames 3", so the sensors already report their values
            // when the scene starts.
            var output = HostRun.RunIn(data, "game", phone.Concat(new[] { "frames 3", "tap " + Boxes + "Box_" + box, "wait 1" }).Concat(commands).ToArray());
            return (output, data);
        }

        /// <summary>
        /// True only if the save holds this challenge with Complete set; a missing entry gives
        /// false.
        /// </summary>
        private static bool Complete(string data, int challenge) =>
            HostRun.Save(data)["Challenges"].Any(c => (int)c["Id"] == challenge && (bool)c["Complete"]);

        /// <summary>
        /// One shake: acceleration x on the x axis for a single frame, then back to gravity alone
        /// (0 0 -1), then 1.5 s of calm.
        /// </summary>
        private static string[] Shake(string x) => new[] { "input acceleration " + x + " 0 -1", "frames 1", "input acceleration 0 0 -1", "wait 1.5" };

        /// <summary>
        /// Wraps the angle into -180..180 with IEEERemainder, then converts it to radians as the
        /// first of three values. For example, 270 becomes -90, about -1.5708. The invariant
        /// culture keeps a dot as the decimal separator.
        /// </summary>
        private static string Orientation(double degrees) => Monitor + "GetOrientation " + (Math.IEEERemainder(degrees, 360) * Math.PI / 180).ToString(CultureInfo.InvariantCulture) + ",0,0";

        [Fact]
        public void ShakeThreeTimesCompletesOnTheThirdShakeAfterACalmSecond()
        {
            // The shakes go +3, then -3, then a Finished read, then the third shake.
            var run = Play(2500, new int[0], new[] { "input acceleration 0 0 -1" }, Shake("3").Concat(Shake("-3")).Concat(new[] { "call LevelCanvas/ShakeThreeTimes(Clone)/Content/Boxes/Box GetBool Finished" }).Concat(Shake("3")).ToArray());

            // Finished reads False after two shakes, and the completion is logged after that read.
            Assert.Contains("False\nanalytics: ChallengeCompleted {Id=2500", run.Output);
            Assert.Contains("analytics: LevelCompleted {Id=25", run.Output);
            Assert.True(Complete(run.Data, 2500));
        }

        [Fact]
        public void TiltMasterCompletesUprightAtFourAnglesThenFlatFaceUpAndDown()
        {
            var poses = new[] { "-1 0 0", "1 0 0", "0 1 0", "0 0 -1", "0 0 1" };
            // The setup pose 0 -1 0 plus these five poses, each held half a second, give six poses
            // for challenges 3100 to 3105.
            var run = Play(3100, new int[0], new[] { "input acceleration 0 -1 0" }, poses.SelectMany(p => new[] { "input acceleration " + p, "wait 0.5" }).ToArray());

            // Gets the log position of each of the six ids; a missing one gives -1.
            var order = Enumerable.Range(3100, 6).Select(id => run.Output.IndexOf("ChallengeCompleted {Id=" + id)).ToArray();
            // A -1 would either be order[0] or break the ascending order, so this passes only if
            // all six are logged in id order. The output is the failure message.
            Assert.True(order[0] >= 0 && order.SequenceEqual(order.OrderBy(i => i)), run.Output);
            Assert.Contains("analytics: LevelCompleted {Id=31", run.Output);
            Assert.True(Complete(run.Data, 3105));
        }

        [Fact]
        public void DontTouch10SecCompletesAfterThirteenSecondsLevelAndATiltStartsAgain()
        {
            // Still for 9 s, tilted by 0.5 for 1 s, then still for 10 s: Finished then reads
            // False, and the completion must follow within the last 4 s.
            var run = Play(500, new int[0], new[] { "input acceleration 0 0 -1" },
                "wait 9", "input acceleration 0.5 0 -1", "wait 1", "input acceleration 0 0 -1", "wait 10",
                "call LevelCanvas/DontTouch10Sec(Clone)/Content/Boxes/Box GetBool Finished", "wait 4");

            Assert.Contains("False\nanalytics: ChallengeCompleted {Id=500", run.Output);
            Assert.Contains("analytics: LevelCompleted {Id=5", run.Output);
            Assert.True(Complete(run.Data, 500));
        }

        [Fact]
        public void DontTouch15SecCompletesWhenItsDialogIsLeftAloneNotWhenAButtonIsPressed()
        {
            // The dialog shown after a second is left alone; 14 s later the level has completed.
            var run = Play(600, new[] { 2 }, new string[0], "wait 1", "show", "wait 14");
            Assert.Contains("Message: Do you want to leave this level?", run.Output);
            Assert.Contains("analytics: LevelCompleted {Id=6", run.Output);
            Assert.True(Complete(run.Data, 600));

            var data = HostRun.SavedGame(new { InitialTutorialComplete = true, BoughtLevelPacks = new[] { 2 } });
            // Overwrites PlayerPrefs.json with one preset key before the run. This second run
            // presses LeftButton on the level's dialog and must log no challenge at all.
            File.WriteAllText(Path.Combine(data, "PlayerPrefs.json"), "{\"_TUTLVLOPND\": 1}");
            var pressed = HostRun.RunIn(data, "game", "frames 3", "tap " + Boxes + "Box_600", "wait 2",
                "tap DialogCanvas/GenericDialog(Clone)/Content/LeftButton", "wait 16");
            Assert.DoesNotContain("ChallengeCompleted", pressed);
        }

        [Fact]
        public void RotateAroundCompletesOnAFullTurnLyingFlat()
        {
            // Fifteen readings 30 degrees apart run from 0 to 420, so they pass one full turn.
            // From 210 on, the wrap sends them negative, so the yaw crosses the 180 seam.
            var turn = Enumerable.Range(0, 15).SelectMany(i => new[] { Orientation(i * 30), "frames 3" });
            // The level lies flat (0 0 -1), and the sensor it needs is reported present.
            var run = Play(2300, new[] { 1 }, new[] { Monitor + "IsSensorPresent 2 true", "input acceleration 0 0 -1" },
                turn.Append("wait 1.5").Append("call LevelCanvas/RotateAround(Clone)/Content/Dashes/Dash0 get_sizeDelta").ToArray());

            Assert.Contains("(8.00, 550.00)", run.Output);
            Assert.Contains("analytics: LevelCompleted {Id=23", run.Output);
            Assert.True(Complete(run.Data, 2300));
        }

        [Fact]
        public void ALevelWithoutItsSensorShowsTheNotSupportedDialog()
        {
            // No sensor is reported present, so opening the level shows the not-supported dialog.
            var run = Play(2300, new[] { 1 }, new string[0], "show");

            Assert.Contains("Message: Sorry, this level cannot be played on your device.", run.Output);
        }

        [Fact]
        public void FollowTheCompassCompletesWhenTheArrowFollowsTheMarkerThrough180Then360Degrees()
        {
            // The marker turns 15 degrees a second and is 15 degrees round when the level has
            // loaded; the phone turns with it, a little ahead for the arrow's averaging.
            var follow = Enumerable.Range(0, 250).SelectMany(i => new[] { Orientation(17.5 + 1.5 * i), "frames 6" });
            // 250 readings every six frames, from 17.5 up to 17.5 + 1.5 × 249 = 391 degrees, so
            // the phone passes both 180 and 360.
            var run = Play(700, new[] { 1 }, new[] { Monitor + "IsSensorPresent 2 true" }, follow.ToArray());

            Assert.Contains("ChallengeCompleted {Id=700", run.Output);
            // 701 is searched for only after the first 700 entry, so it must be logged later.
            Assert.Contains("ChallengeCompleted {Id=701", run.Output.Substring(run.Output.IndexOf("{Id=700")));
            Assert.Contains("analytics: LevelCompleted {Id=7", run.Output);
            Assert.True(Complete(run.Data, 701));
        }

        [Fact]
        public void LumensJumpLaunchesTheBallWhenTheCoveredLightSensorIsUncovered()
        {
            var ball = "LevelCanvas/LumensJump(Clone)/Content/Ball";
            // The light starts at 100. It drops to 1 (covered) for a second and then returns to
            // 100, after which the ball's velocity is read and a contact with TriggerArea is
            // entered.
            var run = Play(1300, new[] { 3 }, new[] { Monitor + "IsSensorPresent 5 true", Monitor + "GetLightIntensity 100" },
                Monitor + "GetLightIntensity 1", "wait 1", Monitor + "GetLightIntensity 100", "wait 0.5",
                "call " + ball + " get_velocity", "contact enter " + ball + " LevelCanvas/LumensJump(Clone)/Content/TriggerArea", "frames 2");

            Assert.Contains("(0.00, 9.33, 0.00)", run.Output);
            Assert.Contains("analytics: LevelCompleted {Id=13", run.Output);
            Assert.True(Complete(run.Data, 1300));

            // The same launch driven by proximity instead of light: 0 while covered, 5 once
            // uncovered, giving the same velocity.
            var proximity = Play(1300, new[] { 3 }, new[] { Monitor + "IsSensorPresent 8 true", Monitor + "GetProximity 5" },
                Monitor + "GetProximity 0", "wait 1", Monitor + "GetProximity 5", "wait 0.5", "call " + ball + " get_velocity");
            Assert.Contains("(0.00, 9.33, 0.00)", proximity.Output);
        }

        [Fact]
        public void LightCaptureCompletesOnLightInTheBackCameraThenTheFrontOne()
        {
            // Light (0.8) in the back camera completes 1201. Darkness and a 7 s wait follow, and
            // then light in the front camera completes 1200.
            var run = Play(1200, new[] { 3 }, new[] { SensorLevelsTests.Grant("CAMERA") },
                "device com.fenvito.systemutils.CameraMonitor getBrightness 0.8", "frames 2",
                "device com.fenvito.systemutils.CameraMonitor getBrightness 0", "wait 7",
                "device com.fenvito.systemutils.CameraMonitor getBrightness 0.8", "frames 2");

            // Each camera is deactivated before its challenge completion is logged.
            Assert.Contains("activateBackCamera()\njava: com.fenvito.systemutils.CameraMonitor.deactivateCamera()\nanalytics: ChallengeCompleted {Id=1201", run.Output);
            Assert.Contains("activateFrontCamera()\njava: com.fenvito.systemutils.CameraMonitor.deactivateCamera()\nanalytics: ChallengeCompleted {Id=1200", run.Output);
            Assert.Contains("analytics: LevelCompleted {Id=12", run.Output);
            Assert.True(Complete(run.Data, 1200));
        }
    }
}
