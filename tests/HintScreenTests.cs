/*
 * Checks the hint screen of the PutInBuffer level. Every run first replays OpenHints, which opens
 * the level from Box_1900, puts its first-level dialog away and taps the level box. The tests then
 * reveal, refuse or try to buy hints. Outcomes are checked in the printed output and in the saved
 * entry of challenge 1900, whose flags record the revealed hints, alongside the saved credit
 * count.
 */
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests
{
    public class HintScreenTests
    {
        private const string Screen = "ScreensCanvas/HintScreen/";
        private const string Cards = Screen + "Cards/Content/";
        private const string Dialog = "DialogCanvas/GenericDialog(Clone)/Content/";

        /// <summary>The PutInBuffer level opened from its map box (its first-level dialog put away), then its box tapped.</summary>
        internal static readonly string[] OpenHints =
        {
            "frames 3", "tap MapCanvas/Map/MapContent/Boxes/Box_1900", "wait 3", "call GenericDialog Hide", "wait 1",
            "tap LevelCanvas/PutInBuffer(Clone)/Content/Boxes/Box", "wait 2",
        };

        /// <summary>
        /// Reads the save once and hands back both the credit count and challenge 1900's entry.
        /// First throws if no entry has Id 1900.
        /// </summary>
        private static JObject Saved(string data, out int credits)
        {
            var save = HostRun.Save(data);
            credits = (int)save["Credits"]["_count"];
            return (JObject)save["Challenges"].First(c => (int)c["Id"] == 1900);
        }

        /// <summary>
        /// The given commands run after OpenHints, so they start with the hint screen open.
        /// </summary>
        private static string Run(string data, params string[] commands) => HostRun.RunIn(data, "game", OpenHints.Concat(commands).ToArray());

        [Fact]
        public void HintsRevealForARisingCostTypeOutAndStayRevealed()
        {
            // Ten credits cover the three hints at costs 1, 2 and 3, which leaves 10 - 6 = 4.
            var data = HostRun.SavedGame(new { InitialTutorialComplete = true, BoughtLevelPacks = new[] { 2 }, Credits = new { _count = 10 } });
            // The card index prints 1 first. Each reveal is followed by a -600 drag that moves to
            // the next card, and closing the screen allows HintCard1's text to be read.
            var output = Run(data,
                "call " + Screen + "Cards GetCurrentElementIndex",
                "tap " + Screen + "RevealButton", "frames 4", "show", "wait 4",
                "drag " + Screen + "Cards -600 0", "wait 1", "tap " + Screen + "RevealButton", "wait 4",
                "drag " + Screen + "Cards -600 0", "wait 1", "tap " + Screen + "RevealButton", "wait 4",
                "tap " + Screen + "CloseButton", "wait 2", "call " + Cards + "HintCard1/HintText get_text");

            // The screenshot monitor starts with the hint screen, before the index query prints.
            Assert.Contains("ScreenshotMonitor.start()\n1\n", output);
            // The show four frames after the reveal catches the text mid type-out: one letter
            // followed by a cursor block.
            Assert.Contains("HintText: Y▌", output);
            Assert.EndsWith("ScreenshotMonitor.stop()\nYour phone remembers what you copy.\n", output);
            for (int i = 1; i <= 3; i++)
            {
                // Each reveal logs a cost equal to its hint index.
                Assert.Contains("HintIndex=" + i + ", HintCost=" + i + ", IsHintAffordable=True", output);
            }
            var challenge = Saved(data, out var credits);
            Assert.Equal(4, credits);
            Assert.True((bool)challenge["Hint1Revealed"] && (bool)challenge["Hint2Revealed"] && (bool)challenge["Hint3Revealed"]);
            // A second run on the same save finds cards 1 and 3 already revealed and the gold card
            // still hidden.
            Assert.Contains("True\nTrue\nFalse\n", Run(data,
                "call " + Cards + "HintCard1 get_IsRevealed", "call " + Cards + "HintCard3 get_IsRevealed", "call " + Cards + "GoldHintCard get_IsRevealed"));
        }

        [Fact]
        public void WithTooFewCreditsNothingIsTakenAndAShareWithoutFacebookEarnsNothing()
        {
            var data = HostRun.SavedGame(new { InitialTutorialComplete = true, BoughtLevelPacks = new[] { 2 }, Credits = new { _count = 0 } });
            // The reveal brings up the not-enough-credits dialog, and the share is refused at a
            // cancelled login. A screenshot fired on the open screen then brings up the
            // no-spoilers message.
            var output = Run(data,
                "tap " + Screen + "RevealButton", "wait 1", "show", "tap " + Dialog + "GeneralButton", "wait 1",
                "tap " + Screen + "ShareButton", "wait 1", "tap " + Dialog + "LeftButton", "wait 2",
                "fire com.fenvito.systemutils.ScreenshotMonitor setCallback", "frames 2", "show");

            Assert.Contains("Message: You don't have enough credits.", output);
            Assert.Contains("facebook: LogInWithReadPermissions -> cancelled", output);
            Assert.DoesNotContain("Claim your free credit", output);
            Assert.Contains("Message: No spoilers, please!", output);
            Assert.False((bool)Saved(data, out var credits)["Hint1Revealed"]);
            Assert.Equal(0, credits);
        }

        [Fact]
        public void TheGoldHintStaysLockedUnpaid()
        {
            // With all three hints already revealed in the save, the drag to the right brings up
            // the gold card, whose learn-more dialog leads to the purchase.
            var data = HostRun.SavedGame(new
            {
                InitialTutorialComplete = true,
                BoughtLevelPacks = new[] { 2 },
                Challenges = new[] { new { Id = 1900, Hint1Revealed = true, Hint2Revealed = true, Hint3Revealed = true } },
            });
            var output = Run(data,
                "drag " + Screen + "Cards 600 0", "wait 1", "tap " + Screen + "LearnMoreButton", "wait 1",
                "tap DialogCanvas/GoldHintDialog(Clone)/Content/LeftButton", "wait 1", "call " + Cards + "GoldHintCard get_IsRevealed");

            // The declined purchase logs its failure before the "Purchasing product" line, and
            // only then does the card read False.
            Assert.Contains("billing: goldhint_1900 declined\n[Error] OnPurchaseFailed: FAIL. Product: 'goldhint_1900', PurchaseFailureReason: PaymentDeclined\nPurchasing product: 'goldhint_1900'\nFalse\n", output);
            Assert.False((bool)Saved(data, out var credits)["GoldHintRevealed"]);
            // The failed purchase leaves credits at 5.
            Assert.Equal(5, credits);
        }
    }
}
