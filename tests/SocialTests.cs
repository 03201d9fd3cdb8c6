/*
 * Runs the leaderboard, Play Games, credits, rate-us and share flows through the host on a save
 * past the tutorial with pack 2 bought. The tests check the printed log lines, the query answers
 * and the saved credits. Login and score answers are steered by host settings: FB.LoggedIn, and
 * FB.AnswerDelay, which holds an answer back so a screen can close before it arrives.
 */
using System.IO;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests
{
    /// <summary>The leaderboard, Play Games, credits, rate-us and share screens with the stand-ins' answers (nobody logged in).</summary>
    public class SocialTests
    {
        private const string Blockers = "MapCanvas/Map/MapContent/Blockers/";
        private const string DialogButton = "tap DialogCanvas/GenericDialog(Clone)/Content/GeneralButton";
        private const string LeaderboardPull = "drag ScreensCanvas/LeaderboardScreen/ScrollView 0 -400";

        private static string Run(out string data, params string[] commands)
        {
            // Each run starts on its own new save; data is handed back so a test can read its
            // credits or run again on it.
            data = HostRun.SavedGame(new { InitialTutorialComplete = true, BoughtLevelPacks = new[] { 2 } });
            return HostRun.RunIn(data, "game", commands);
        }

        private static int Credits(string data) => (int)HostRun.Save(data)["Credits"]["_count"];

        [Fact]
        public void TheLeaderboardAsksToLogInAndClosesWithoutRowsWhenTheLoginIsCancelled()
        {
            // The dialog button accepts the login prompt and the login is cancelled; the screen is
            // still up one frame later and gone two seconds later, with no rows and input left
            // unblocked.
            var output = Run(out var data,
                "frames 3", "tap MapCanvas/MapLeaderboardButton", "wait 2", "show", DialogButton, "frames 1",
                "call ScreensCanvas/LeaderboardScreen get_isActiveAndEnabled", "wait 2",
                "call ScreensCanvas/LeaderboardScreen get_isActiveAndEnabled",
                "call ScreensCanvas/LeaderboardScreen/ScrollView/Content get_childCount", "call InputBlock get_IsActive");

            Assert.Contains("Message: Log in with Facebook to compare your progress with your friends.", output);
            Assert.Contains("facebook: LogInWithReadPermissions -> cancelled\nTrue\nFalse\n0\nFalse\n", output);
            // Credits stay at the starting 5.
            Assert.Equal(5, Credits(data));
        }

        [Fact]
        public void ALoginThatFailsOnlyOnceTheLeaderboardIsPulledClosedLeavesInputFree()
        {
            // A 3 s answer delay lets the pull close the leaderboard before the cancelled login
            // comes back; the last query checks that input is left unblocked.
            var output = Run(out _,
                "frames 3", "set FB.AnswerDelay 3", "tap MapCanvas/MapLeaderboardButton", "wait 2", DialogButton, "wait 1", LeaderboardPull, "wait 4",
                "call InputBlock get_IsActive");

            Assert.EndsWith("facebook: LogInWithReadPermissions -> cancelled\nFalse\n", output);
        }

        [Fact]
        public void ScoresThatComeOnlyOnceTheLeaderboardIsPulledClosedAreNotShownTwiceWhenItOpensAgain()
        {
            // Logged in with a 3 s delay, the first scores arrive after the pull has closed the
            // screen; reopening it must end with one row, not the late rows plus new ones.
            var output = Run(out _,
                "frames 3", "set FB.LoggedIn true", "set FB.AnswerDelay 3", "tap MapCanvas/MapLeaderboardButton", "wait 1", LeaderboardPull, "wait 4",
                "tap MapCanvas/MapLeaderboardButton", "wait 4", "call ScreensCanvas/LeaderboardScreen/ScrollView/Content get_childCount");

            Assert.EndsWith("\n1\n", output);
        }

        [Fact]
        public void PlayGamesFailsToAuthenticateQuietlyAndACompletedChallengeReportsNothing()
        {
            // Authentication fails, and then challenge 1900 is completed through the clipboard
            // answer; nothing may be shown on or reported to the service that failed.
            var output = Run(out _,
                "frames 3", "tap MapCanvas/MapPlayServicesButton", "frames 1",
                "tap " + "MapCanvas/Map/MapContent/Boxes/Box_1900", "wait 1",
                "device com.fenvito.systemutils.ClipboardManager GetClippedText Orbita", "wait 2");

            Assert.Contains("social: Authenticate -> false\nPlay Services login failed.\nanalytics: PlayServicesOpened", output);
            Assert.Contains("analytics: ChallengeCompleted {Id=1900", output);
            Assert.DoesNotContain("ShowLeaderboardUI", output);
            Assert.DoesNotContain("ReportScore", output);
            Assert.DoesNotContain("Exception", output);
        }

        [Fact]
        public void TheCreditsScreenSlidesInOpensItsLinkAndCloses()
        {
            const string Screen = "ScreensCanvas/CreditsScreen";
            // Alpha 1 and content at the origin once the slide-in is done; the link is opened, and
            // closing leaves the screen inactive and input free.
            var output = Run(out _,
                "frames 3", "tap MapCanvas/MapCreditsButton", "wait 1", "call " + Screen + " get_alpha",
                "call " + Screen + "/ScrollView/Content get_anchoredPosition",
                "tap " + Screen + "/LinkButton", "tap " + Screen + "/CloseButton", "wait 1",
                "call " + Screen + " get_isActiveAndEnabled", "call InputBlock get_IsActive");

            Assert.Contains("analytics: CreditsOpened", output);
            Assert.Contains("\n1\n(0.00, 0.00)\nOpenURL: https://example.com/credits\nFalse\nFalse\n", output);
            Assert.DoesNotContain("error", output);
        }

        [Fact]
        public void TheRateUsBlockerUnlocksOnceItsDialogOpensTheRateLinkAndThenOpensTheLinkAtOnceAndStaysUnlocked()
        {
            // The dialog's button opens the rate link and unlocks both the blocker and box 2200; a
            // second tap opens the link without the dialog.
            var output = Run(out var data,
                "frames 3", "tap " + Blockers + "Blocker_RateUs", "wait 2", "show", DialogButton, "wait 3",
                "call " + Blockers + "Blocker_RateUs get_Status", "call MapCanvas/Map/MapContent/Boxes/Box_2200 get_Status",
                "tap " + Blockers + "Blocker_RateUs", "wait 2", "show");

            Assert.Contains("Message: Rate the game to unlock these levels.", output);
            Assert.Contains("analytics: RateCompleted", output);
            Assert.Contains("OpenURL: https://example.com/rate\nUnlocked\nUnlocked\n", output);
            Assert.EndsWith("}\nOpenURL: https://example.com/rate\n", output);
            // Two parts from Split means the rate message appeared exactly once.
            Assert.Equal(2, output.Split("Message: Rate the game").Length);
            // A new run on the same data still reads Unlocked, so the unlock was saved.
            Assert.EndsWith("\nUnlocked\n", HostRun.RunIn(data, "game", "frames 3", "call " + Blockers + "Blocker_RateUs get_Status"));
        }

        [Fact]
        public void TheShareBlockersInviteCancelledByFacebookGivesNoRewardAndKeepsItLocked()
        {
            // Accepting the invite dialog starts a login, which is cancelled.
            var output = Run(out var data,
                "frames 3", "tap " + Blockers + "Blocker_ShareApp", "wait 2", "show", DialogButton, "wait 3", "show",
                "call " + Blockers + "Blocker_ShareApp get_Status");

            Assert.Contains("Message: Invite your friends to unlock these levels.", output);
            Assert.EndsWith("facebook: LogInWithReadPermissions -> cancelled\nLocked\n", output);
            Assert.DoesNotContain("ShareCompleted", output);
            // No reward was given: credits stay at 5.
            Assert.Equal(5, Credits(data));
        }
    }
}
