/*
 * Plays the game end to end through HostRun. Each test builds a save folder with
 * HostRun.SavedGame, runs an ordered list of text commands in the "game" scene with HostRun.RunIn,
 * and checks the printed output. Where a test needs stored state, it also reads the save back with
 * HostRun.Save. Waits and frame counts between taps let scrolls, transitions and dialogs settle
 * before the next step or query. Each query prints its result on its own line, so the assertions
 * match values framed by newlines.
 */
using System;
using System.IO;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests
{
    public class GameTests
    {
        /// <summary>
        /// Scene path prefixes that end in a slash, so appending a box, blocker or button name
        /// gives a full object path.
        /// </summary>
        private const string Boxes = "MapCanvas/Map/MapContent/Boxes/";
        private const string Blockers = "MapCanvas/Map/MapContent/Blockers/";
        private const string Dialog = "DialogCanvas/GenericDialog(Clone)/Content/";

        [Fact]
        public void ALevelOpensFromItsMapBoxAndATapTapOrADragGoesBackAlsoWhenTheMapIsScrolled()
        {
            // A save past the tutorial with pack 2 bought; the hint screen tests use the same
            // setup to open Box_1900.
            var data = HostRun.SavedGame(new { InitialTutorialComplete = true, BoughtLevelPacks = new[] { 2 } });
            var transition = "LevelCanvas/PutInBuffer(Clone)/Transition/LevelTransitionGroup/TouchEventsProvider";
            var levelBox = "LevelCanvas/PutInBuffer(Clone)/Content/Boxes/Box";
            // The map is scrolled 1500 before Box_1900 is tapped. The level box position is read
            // twice, one frame and then one second after the open. The clipboard reply is set, and
            // two taps on the transition three frames apart leave the level. After that the box is
            // reopened and left by dragging the transition, and finally the map is dragged
            // sideways and the camera is read.
            var output = HostRun.RunIn(data, "game",
                "frames 3",
                "drag MapCanvas/Map 0 1500",
                "wait 3",
                "tap " + Boxes + "Box_1900",
                "frames 1",
                "call " + levelBox + " get_position",
                "wait 1",
                "call " + levelBox + " get_position",
                "device com.fenvito.systemutils.ClipboardManager GetClippedText Orbita",
                "wait 2",
                "tap " + transition,
                "frames 3",
                "tap " + transition,
                "wait 2",
                "tap LevelCanvas/PutInBuffer(Clone)",
                "call " + Boxes + "Box_1900 GetBool Finished",
                "tap " + Boxes + "Box_1900",
                "wait 1",
                "drag " + transition + " 0 -600",
                "wait 2",
                "tap LevelCanvas/PutInBuffer(Clone)",
                "drag MapCanvas/Map -300 0",
                "wait 3",
                "call \"Main Camera\" get_position");

            Assert.Contains("analytics: LevelOpened {Id=19", output);
            // The level box starts on its map box and lands where the scrolled camera looks.
            Assert.Contains("\n(896.00, 0.00, 0.00)\n", output);
            Assert.Contains("\n(0.00, -1408.09, 0.00)\n", output);
            // Challenge 1900 is logged as complete once the clipboard reply has been set inside
            // the level.
            Assert.Contains("analytics: ChallengeCompleted {Id=1900", output);
            // Once the level is left its object is gone, so the tap on it prints an error, and the
            // Finished query that follows prints True.
            Assert.Contains("error: no object LevelCanvas/PutInBuffer(Clone)\nTrue\n", output);
            // Split yields one more piece than there are matches, so two here means exactly two
            // failed taps: one after the tap-tap exit and one after the drag exit.
            Assert.Equal(2, output.Split("error: no object LevelCanvas/PutInBuffer(Clone)").Length - 1);
            // After the level is left, a map drag glides on as a fresh one does.
            Assert.EndsWith("\n(416.51, -1408.00, 0.00)\n", output);
        }

        [Fact]
        public void ATapOnTheMapLightsTheTappedBoxFirstAlsoWhenTheMapIsScrolled()
        {
            // The same map tap is made twice: unscrolled, and after a drag of -896 with three
            // seconds to settle.
            var data = HostRun.SavedGame(new { InitialTutorialComplete = true });
            var output = HostRun.RunIn(data, "game",
                "frames 3", "tap MapCanvas/Map", "wait 0.25", "call " + Boxes + "Box_100 GetBool Highlight", "call " + Boxes + "Box_101 GetBool Highlight",
                "drag MapCanvas/Map -896 0", "wait 3", "tap MapCanvas/Map", "wait 1", "call " + Boxes + "Box_1900 GetBool Highlight", "call " + Boxes + "Box_1000 GetBool Highlight");

            // The four Highlight reads in order: unscrolled, Box_100 is lit and Box_101 is not;
            // scrolled, Box_1900 is lit and Box_1000 is not.
            Assert.EndsWith("True\nFalse\nTrue\nFalse\n", output);
        }

        [Fact]
        public void APauseSavesAndSchedulesTheRemindersAndTheNextRunWelcomesBack()
        {
            var data = HostRun.SavedGame(new { InitialTutorialComplete = true });
            // The pause schedules two reminders, one and two days ahead, and resuming cancels both
            // of them.
            var output = HostRun.RunIn(data, "game", "frames 3", "pause true", "frames 1", "pause false");

            Assert.Contains("notification: in 1.00:00:00", output);
            Assert.Contains("notification: in 2.00:00:00", output);
            Assert.Contains("notifications: cancelled 2", output);
            // The pause also writes the launch record as captured, which the next run reads to
            // greet the player.
            Assert.True((bool)HostRun.Save(data)["LastGameLaunch"]["_isCaptured"]);
            Assert.Contains("Message: Welcome back!", HostRun.RunIn(data, "game", "wait 2", "show"));

            // A launch time two days back, written as DateTime.ToBinary text, turns the next run's
            // greeting into the long-absence one with a gift.
            var twoDaysAgo = DateTime.Now.AddDays(-2).ToBinary().ToString();
            data = HostRun.SavedGame(new { InitialTutorialComplete = true, LastGameLaunch = new { _lastLaunchTime = twoDaysAgo, _isCaptured = true } });
            var gift = HostRun.RunIn(data,
                "game", "wait 2", "show", "tap " + Dialog + "GeneralButton", "frames 1");
            Assert.Contains("Message: Long time no see!", gift);
            Assert.DoesNotContain("Welcome back!", gift);
            // The gift dialog's button adds credit; the save ends with 6.
            Assert.Equal(6, (int)HostRun.Save(data)["Credits"]["_count"]);
        }

        [Fact]
        public void ABlockerUnlocksWhenItsPermissionIsGrantedAndALetGoDialogFallsAndCloses()
        {
            var data = HostRun.SavedGame(new { InitialTutorialComplete = true });
            // The blocker is tapped and its dialog accepted, which requests the contacts
            // permission; the status reads Locked while the request is pending. The host then
            // fires the grant, the camera is read two frames later, and after three seconds the
            // blocker and Box_200 are read. Last, a second dialog is opened and released, and the
            // dialog count is read after 45 seconds.
            var output = HostRun.RunIn(data, "game",
                "frames 3",
                "tap " + Blockers + "Blocker_ContactsPermission",
                "wait 2",
                "show",
                "tap " + Dialog + "GeneralButton",
                "wait 1",
                "call " + Blockers + "Blocker_ContactsPermission get_Status",
                "fire com.fenvito.systemutils.PermissionRequestListener onPermissionGranted android.permission.READ_CONTACTS",
                "frames 2",
                "call \"Main Camera\" get_position",
                "wait 3",
                "call " + Blockers + "Blocker_ContactsPermission get_Status",
                "call " + Boxes + "Box_200 get_Status",
                "tap " + Blockers + "Blocker_PerplexingPack",
                "wait 2",
                "call GenericDialog Release",
                "wait 45",
                "call DialogCanvas get_childCount");

            Assert.Contains("following permissions: ReadContacts", output);
            Assert.Contains("java: com.fenvito.systemutils.PermissionsManager.requestPermissions(android.permission.READ_CONTACTS)", output);
            // Locked is the read made before the grant; the two Unlocked lines are the blocker and
            // Box_200, read after it.
            Assert.Contains("Locked\n", output);
            Assert.Contains("Unlocked\nUnlocked\n", output);
            // The camera goes to the blocker that the grant unlocks.
            Assert.Contains("\n(-640.00, 256.00, 0.00)\n", output);
            // A dialog let go falls out of the camera's view and closes.
            Assert.EndsWith("\n0\n", output);
        }
    }
}
