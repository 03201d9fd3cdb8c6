/*
 * Tests the shop and the pack blockers through the host while the store answers unpaid, then tests
 * the paid path in a separate in-process class. The host tests send one command list and check the
 * printed dialogs, billing and analytics lines, plus the saved credits and packs.
 * PaidPurchaseTests edits the game data in memory instead, starts the game scene in the test
 * process and sets the pay flag between commands, so only its own purchases go through. The path
 * constants and Offer are internal so that class reuses the same taps.
 */
using System;
using System.IO;
using System.Linq;
using com.fenvito.blackbox.Gameplay;
using Host;
using Newtonsoft.Json.Linq;
using UnityEngine.Purchasing;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Each test runs on a new save past the tutorial; the checks below show it starting with 5
    /// credits and no packs bought.
    /// </summary>
    public class ShopTests
    {
        internal const string Items = "ScreensCanvas/ShopScreen/Scroll/Content/";
        /// <summary>
        /// Dragging the shop's scroll 400 down is the pull that closes it.
        /// </summary>
        internal const string Pull = "drag ScreensCanvas/ShopScreen/Scroll 0 -400";
        internal const string Dialog = "DialogCanvas/GenericDialog(Clone)/Content/";

        private static string Data() => HostRun.SavedGame(new { InitialTutorialComplete = true });

        private static JObject Save(string data) => HostRun.Save(data);

        [Fact]
        public void TheMapButtonOpensTheShopWithItsItemsAndPricesABuyEndsUnpaidWhateverTheRunTriesAndAPullClosesIt()
        {
            var data = Data();
            // Setting the pay and debug flags by command, and calling ProcessPurchase and the pack
            // completion directly, all still leave the purchase unpaid, as the save checks below
            // show.
            var output = HostRun.RunIn(data, "game",
                "frames 3",
                "call MapCanvas/MapShopButton GetBool isHidden",
                "tap MapCanvas/MapShopButton",
                "wait 1",
                "show",
                "set StandardPurchasingModule.PayNext true",
                "set PurchaseManager.DebugMode true",
                "call PurchaseManager ProcessPurchase shop_hints5 x",
                "call PurchaseManager OnLevelPackPurchaseComplete 1",
                "tap " + Items + "ShopItem(Clone)/Button",
                Pull,
                "wait 1",
                "call ScreensCanvas/ShopScreen get_isActiveAndEnabled",
                "call MapCanvas/MapShopButton GetBool isHidden");

            // The store's answer reaches the shop's items: no exception before this line.
            Assert.Contains("PurchaseManager initialized\nFalse\n", output);
            // The shop text shows the 5 starting credits.
            Assert.Contains("Credits: You have 5 credits", output);
            foreach (var title in new[] { "5 credits", "15 credits", "40 credits", "All hints", "All gold hints", "Donate" })
            {
                // Each item prints its Title line followed by an indented Description line in the
                // show dump.
                Assert.Contains("Title: " + title + "\n          Description: ", output);
            }
            // Six price lines of $0.99, one per item.
            Assert.Equal(6, output.Split("Cost: $0.99").Length - 1);
            Assert.Contains("OnPurchaseFailed: FAIL. Product: 'shop_hints5', PurchaseFailureReason: PaymentDeclined", output);
            // The last two answers: the shop is no longer active after the pull, and the map
            // button query prints True.
            Assert.EndsWith("\nFalse\nTrue\n", output);
            // Exactly four error lines come from the attempts above.
            Assert.Equal(4, output.Split("\nerror: ").Length - 1);
            // Credits stay at 5 and no pack is bought, but opening the shop is recorded.
            Assert.Equal(5, (int)Save(data)["Credits"]["_count"]);
            Assert.Empty(Save(data)["BoughtLevelPacks"]);
            Assert.True((bool)Save(data)["ShopWasOpened"]);
        }

        [Fact]
        public void ARewardedVideoAddsItsCreditAndStartsTheCooldownAndNeedsTheInternet()
        {
            var data = Data();
            var button = Items + "ShopVideoAdsItem/Button";
            // Reachability is set before the first frames, so the video button starts
            // non-interactable.
            var output = HostRun.RunIn(data, "game",
                "set Application.internetReachability NotReachable",
                "frames 3",
                "call MapControlsBehaviour OpenShop",
                "wait 1",
                "call " + button + " get_interactable",
                "set Application.internetReachability ReachableViaLocalAreaNetwork",
                "wait 1",
                "call " + button + " get_interactable",
                "tap " + button,
                "call AdsManager onRewardedVideoClosed true",
                "frames 1",
                "call " + button + " get_interactable",
                "show");

            // Not interactable offline, interactable online, the ad's close callback, then not
            // interactable again during the cooldown.
            Assert.Contains("False\nTrue\nRewarded Video Closed\nFalse\n", output);
            // The countdown shows the cooldown running one second after the reward.
            Assert.Contains("Title: Next free credit in\n          Description: 23:59:59", output);
            Assert.Equal(6, (int)Save(data)["Credits"]["_count"]);
            // The launch time is captured, which starts the cooldown.
            Assert.True((bool)Save(data)["LastVideoAdsLaunch"]["_isCaptured"]);
        }

        [Fact]
        public void ThePromotedAppFoundInstalledGivesItsCreditOnce()
        {
            var data = Data();
            // The device answer makes the package manager return an Intent for the promoted
            // package, so it counts as installed when focus comes back; after the reward is
            // claimed, a second focus must not offer it again.
            var output = HostRun.RunIn(data, "game",
                "frames 3",
                "call MapControlsBehaviour OpenShop",
                "wait 1",
                "device com.unity3d.player.UnityPlayer.currentActivity.getPackageManager getLaunchIntentForPackage com.valtetia.escapeaction Intent",
                "focus true",
                "wait 1",
                "show",
                "tap " + Dialog + "GeneralButton",
                "wait 1",
                "focus true",
                "wait 1",
                "show");

            // Text after each split point is one reward dialog, so exactly one was shown across
            // both focus checks.
            Assert.Single(output.Split("Claim your reward").Skip(1));
            Assert.Equal(6, (int)Save(data)["Credits"]["_count"]);
        }

        [Fact]
        public void ALockedBlockerOffersItsPackAndAnUnpaidPurchaseLeavesItLocked()
        {
            var data = Data();
            // Offer leads to the purchase dialog, Buy taps its button while the store declines,
            // and the blocker's status is read last.
            var output = HostRun.RunIn(data, "game", new[] { "frames 3" }.Concat(Offer("Discovery")).Concat(new[] { "show", Buy, "wait 1", "call " + Blockers + "Blocker_DiscoveryPack get_Status" }).ToArray());

            Assert.Contains("Title: DISCOVERY", output);
            Assert.Contains("Label: Buy for $0.99", output);
            Assert.Contains("billing: pack_discovery declined", output);
            // The declined purchase leaves the blocker Locked.
            Assert.EndsWith("\nLocked\n", output);
            Assert.Empty(Save(data)["BoughtLevelPacks"]);
        }

        internal const string Blockers = "MapCanvas/Map/MapContent/Blockers/";
        internal const string Buy = "tap DialogCanvas/PurchasePackDialog(Clone)/Content/GeneralButton";

        /// <summary>The pack's blocker tapped and its offer taken up to the purchase dialog.</summary>
        internal static string[] Offer(string pack) => new[] { "tap " + Blockers + "Blocker_" + pack + "Pack", "wait 2", "tap " + Dialog + "RightButton", "wait 2" };
    }

    /// <summary>
    /// The paid purchases: only a test's own code makes the billing stand-in pay (StandardPurchasingModule.PayNext), so the
    /// game scene is built in this process. It shares the engine stand-in's static state with the other in-process tests.
    /// </summary>
    [Collection("In process")]
    public class PaidPurchaseTests
    {
        /// <summary>
        /// Marker in the command list; instead of being sent to the game, it sets the pay flag.
        /// </summary>
        private const string Pay = "pay";

        [Fact]
        public void PaidPurchasesAddTheShopCreditsBuyTheLevelPackAndRevealTheGoldHint()
        {
            // The live data of the in-process game, changed before the scene starts so the scene
            // loads these values.
            var data = Game.DataKeeper.Data;
            data.InitialTutorialComplete = true;
            var challenge = data.GetChallengeData(1900);
            // All three hints of challenge 1900 are revealed, so the gold hint is what is left to
            // buy.
            challenge.Hint1Revealed = challenge.Hint2Revealed = challenge.Hint3Revealed = true;
            // Starting credits, kept to check the total after the purchases.
            var credits = data.Credits.Count;
            // Three paid steps: the first shop item, the Eureka pack through its blocker offer,
            // and the gold hint from the hint screen's learn-more dialog; each Pay marker comes
            // just before the tap that starts its purchase.
            var commands = new[] { "frames 3", "tap MapCanvas/MapShopButton", "wait 1", Pay, "tap " + ShopTests.Items + "ShopItem(Clone)/Button",
                    "call ScreensCanvas/ShopScreen/Credits get_text", ShopTests.Pull, "wait 1", "show", "tap " + ShopTests.Dialog + "GeneralButton", "frames 1" }
                .Concat(ShopTests.Offer("Eureka")).Concat(new[] { Pay, ShopTests.Buy, "wait 3", "call " + ShopTests.Blockers + "Blocker_EurekaPack get_Status" })
                .Concat(HintScreenTests.OpenHints).Concat(new[] { "drag ScreensCanvas/HintScreen/Cards 600 0", "wait 1", "tap ScreensCanvas/HintScreen/LearnMoreButton", "wait 1",
                    Pay, "tap DialogCanvas/GoldHintDialog(Clone)/Content/LeftButton", "wait 1", "tap ScreensCanvas/HintScreen/CloseButton", "wait 2", "show",
                    "tap " + ShopTests.Dialog + "GeneralButton", "wait 1" });
            // Console output goes to a writer for the assertions, and the previous writer is put
            // back after the commands.
            var console = Console.Out;
            var output = new StringWriter();
            Console.SetOut(output);
            // The scene stays for the rest of the process: a game quits only with its process.
            Program.Start("game");
            foreach (var line in commands)
            {
                if (line == Pay)
                {
                    // Set just before the next command, so only that purchase is paid.
                    StandardPurchasingModule.PayNext = true;
                }
                else
                {
                    Program.Command(line);
                }
            }
            Console.SetOut(console);

            Assert.Contains("billing: shop_hints5 paid", output.ToString());
            Assert.Contains("You have " + (credits + 5) + " credits", output.ToString());
            Assert.Contains("Message: Thank you for your support!", output.ToString());
            Assert.Contains("billing: pack_eureka paid", output.ToString());
            Assert.Contains("\nUnlocked\n", output.ToString());
            Assert.Contains("billing: goldhint_1900 paid", output.ToString());
            Assert.Contains("Message: You opened every hint of this challenge!", output.ToString());
            // The bought list now holds pack 2, and the gold hint of challenge 1900 is revealed.
            Assert.Contains(2, data.BoughtLevelPacks);
            Assert.True(challenge.GoldHintRevealed);
            Assert.Equal(credits + 5 + 1 + 5 + 1, data.Credits.Count);
        }
    }
}
