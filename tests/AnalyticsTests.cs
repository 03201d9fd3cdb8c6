/*
 * Runs the game with scripted commands and matches the output it returns, to check what both
 * analytics dispatchers report and which language the system language picks; the event bus is
 * tested by calling it directly in this process. The two dispatcher tests read one lazily made
 * run, so the game runs once for both. Timings vary between runs, so the checks match them only by
 * pattern and fix the ids, names and order of fields.
 */
using System;
using System.Collections.Generic;
using System.IO;
using com.fenvito.blackbox.Framework.Events;
using Xunit;

namespace Tests
{
    /// <summary>The two analytics dispatchers and the language that the system language picks.</summary>
    public class AnalyticsTests
    {
        /// <summary>One run for both dispatchers: PutInBuffer opened and completed, then the credits opened twice.</summary>
        private static readonly Lazy<string> LevelRun = new Lazy<string>(() => Run(null, true,
            "frames 3", "tap MapCanvas/Map/MapContent/Boxes/Box_1900", "wait 1",
            "device com.fenvito.systemutils.ClipboardManager GetClippedText Orbita", "wait 2",
            "tap MapCanvas/MapCreditsButton", "wait 1", "call ScreensCanvas/CreditsScreen Close", "wait 1",
            "tap MapCanvas/MapCreditsButton", "wait 1"));

        /// <summary>
        /// When savedGame is true, the run starts from a saved game with InitialTutorialComplete
        /// true and BoughtLevelPacks [2]; otherwise it starts from a fresh data folder. The
        /// language is passed to RunIn unchanged and is null in the shared level run.
        /// </summary>
        private static string Run(string language, bool savedGame, params string[] commands)
        {
            var data = savedGame ? HostRun.SavedGame(new { InitialTutorialComplete = true, BoughtLevelPacks = new[] { 2 } }) : HostRun.NewDataFolder();
            return HostRun.RunIn(data, "game", commands, language);
        }

        /// <summary>
        /// Splitting on the text gives one more piece than there are non-overlapping matches. For
        /// example, "a,b,a" split on "a" gives three pieces, so the count is 2; output without the
        /// text gives one piece, so 0.
        /// </summary>
        private static int Count(string output, string text) => output.Split(text).Length - 1;

        [Fact]
        public void UnityAnalyticsRecordsALevelOpenedAndCompletedWithItsFields()
        {
            var output = LevelRun.Value;

            // [\d.]+ lets the timings take any value, while the ids, names and field order must
            // match exactly. The script taps Box_1900, and the expected challenge Id is 1900 while
            // the level Id is 19.
            Assert.Matches(@"analytics: LevelOpened \{Id=19, Name=PutInBuffer, TimeSpentInGame=[\d.]+\}", output);
            Assert.Matches(@"analytics: ChallengeCompleted \{Id=1900, Name=CopyWord, TimeSpentInLevel=[\d.]+, TimeSpentInGame=[\d.]+, InitialCompletion=True\}", output);
            Assert.Matches(@"analytics: LevelCompleted \{Id=19, Name=PutInBuffer, TimeSpentInLevel=[\d.]+, TimeSpentInGame=[\d.]+\}", output);
            // The script taps MapCreditsButton twice, closing CreditsScreen in between, so this
            // dispatcher must report both openings.
            Assert.Equal(2, Count(output, "analytics: CreditsOpened {TimeSpentInGame="));
        }

        [Fact]
        public void GoogleAnalyticsRecordsTheLaunchALevelOpenedAndCompletedAndTheCreditsOnlyOnce()
        {
            var output = LevelRun.Value;

            // The newline inside the expected text requires the Launch event line and the Map
            // screen line to follow each other directly.
            Assert.Contains("google analytics: event {category=System, action=Launch}\ngoogle analytics: screen {screen=Map}\n", output);
            Assert.Matches(@"google analytics: event \{category=Game, action=LevelOpened, label=PutInBuffer, dimension3=19, metric1=[\d.]+\}", output);
            Assert.Matches(@"google analytics: event \{category=Game, action=LevelCompleted, label=PutInBuffer, dimension3=19, metric1=[\d.]+, metric2=[\d.]+\}", output);
            // The same two credits openings must give exactly one Google event, while the other
            // dispatcher reported two.
            Assert.Equal(1, Count(output, "google analytics: event {category=Game, action=CreditsOpened}"));
        }

        [Fact]
        public void TheSystemLanguagePicksTheGamesLanguageAnUnmappedOneEnglishAndAnalyticsNamesStayEnglish()
        {
            var french = Run("French", true,
                "frames 3", "tap MapCanvas/Map/MapContent/Blockers/Blocker_DiscoveryPack", "wait 2",
                "tap DialogCanvas/GenericDialog(Clone)/Content/RightButton", "wait 3", "show",
                "tap DialogCanvas/PurchasePackDialog(Clone)/Content/GeneralButton", "wait 3");
            // This run has no saved game and Portuguese as the system language, and the test
            // expects the English lines on screen.
            var portuguese = Run("Portuguese", false, "frames 5", "show");

            Assert.Contains("Title: DÉCOUVERTE\n      Message: Débloquez les niveaux Découverte dès maintenant.", french);
            // The French run must still send the pack's English name. Only the start of the event
            // is matched, so its later fields are not checked.
            Assert.Contains("analytics: LevelPackOfferShown {PackId=1, PackName=Discovery, PurchaseCanceled=False", french);
            Assert.Contains("Line1: This is a black box.\n      Line2: Find a way to open it.", portuguese);
        }
    }

    /// <summary>The event bus that the analytics dispatchers listen on, called in this process.</summary>
    [Collection("In process")]
    public class EventSystemTests
    {
        private class Pinged : EventSingleton<Pinged> { }
        private class Opened : IEvent { }
        private class BoxOpened : Opened { }

        [Fact]
        public void TheBusKeepsOneSingletonTakesListenersAddedInADispatchAndEventsThroughABaseType()
        {
            var heard = new List<object>();
            // heard.Add is the listener, so heard keeps every delivered event in the order it
            // arrived.
            EventSystem.Subscribe<Pinged>(heard.Add);
            EventSystem.Dispatch<Pinged>();
            // Dispatching Pinged with no instance must hand listeners the single Pinged.Instance.
            Assert.Same(Pinged.Instance, heard[0]);

            // This listener subscribes a further heard.Add listener each time it runs. The first
            // dispatch adds one inner listener, and the second dispatch adds another, which must
            // not hear that same dispatch.
            EventSystem.Subscribe<BoxOpened>(e => EventSystem.Subscribe<BoxOpened>(heard.Add));
            EventSystem.Dispatch(new BoxOpened());
            Opened opened = new BoxOpened();
            // The static type here is Opened, so only a bus that routes by the runtime type
            // reaches the BoxOpened listeners.
            EventSystem.Dispatch(opened);

            // opened appears exactly once. The first BoxOpened reached no heard.Add listener, and
            // of the two inner listeners only the one added before the second dispatch heard it.
            Assert.Equal(new[] { heard[0], opened }, heard);
        }
    }
}
