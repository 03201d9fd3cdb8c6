using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests
{
    public class ShopTests
    {
        private const string Items = "ScreensCanvas/ShopScreen/Scroll/Content/";
        private const string Pull = "drag ScreensCanvas/ShopScreen/Scroll 0 -400";
        private const string Dialog = "DialogCanvas/GenericDialog(Clone)/Content/";
        private const string PayNext = "set UnityEngine.Purchasing.StandardPurchasingModule.PayNext true";

        private static string Data() => HostRun.SavedGame(new { InitialTutorialComplete = true });

        private static JObject Save(string data) => HostRun.Save(data);

        [Fact]
        public void TheMapButtonOpensTheShopWithItsItemsAndPricesABuyEndsUnpaidAndAPullClosesIt()
        {
            var data = Data();
            var output = HostRun.RunIn(data, "game",
                "frames 3",
                "call MapCanvas/MapShopButton GetBool isHidden",
                "tap MapCanvas/MapShopButton",
                "wait 1",
                "show",
                "tap " + Items + "ShopItem(Clone)/Button",
                Pull,
                "wait 1",
                "call ScreensCanvas/ShopScreen get_isActiveAndEnabled",
                "call MapCanvas/MapShopButton GetBool isHidden");

            // The store's answer reaches the shop's items: no exception before this line.
            Assert.Contains("PurchaseManager initialized\nFalse\n", output);
            Assert.Contains("Credits: You have 5 credits", output);
            foreach (var title in new[] { "5 credits", "15 credits", "40 credits", "All hints", "All gold hints", "Donate" })
            {
                Assert.Contains("Title: " + title + "\n          Description: ", output);
            }
            Assert.Equal(6, output.Split("Cost: $0.99").Length - 1);
            Assert.Contains("OnPurchaseFailed: FAIL. Product: 'shop_hints5', PurchaseFailureReason: PaymentDeclined", output);
            Assert.EndsWith("\nFalse\nTrue\n", output);
            Assert.Equal(5, (int)Save(data)["Credits"]["_count"]);
            Assert.True((bool)Save(data)["ShopWasOpened"]);
        }

        [Fact]
        public void APaidHintItemAddsItsCreditsAndTheThanksDialogOneMoreWhenTheShopCloses()
        {
            var data = Data();
            var output = HostRun.RunIn(data, "game",
                "frames 3",
                "call MapControlsBehaviour OpenShop",
                "wait 1",
                PayNext,
                "tap " + Items + "ShopItem(Clone)/Button",
                "call ScreensCanvas/ShopScreen/Credits get_text",
                Pull,
                "wait 1",
                "show",
                "tap " + Dialog + "GeneralButton",
                "frames 1");

            Assert.Contains("billing: shop_hints5 paid", output);
            Assert.Contains("You have 10 credits", output);
            Assert.Contains("Message: Thank you for your support!", output);
            Assert.Equal(11, (int)Save(data)["Credits"]["_count"]);
        }

        [Fact]
        public void ARewardedVideoAddsItsCreditAndStartsTheCooldownAndNeedsTheInternet()
        {
            var data = Data();
            var button = Items + "ShopVideoAdsItem/Button";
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

            Assert.Contains("False\nTrue\nRewarded Video Closed\nFalse\n", output);
            Assert.Contains("Title: Next free credit in\n          Description: 23:59:59", output);
            Assert.Equal(6, (int)Save(data)["Credits"]["_count"]);
            Assert.True((bool)Save(data)["LastVideoAdsLaunch"]["_isCaptured"]);
        }

        [Fact]
        public void ThePromotedAppFoundInstalledGivesItsCreditOnce()
        {
            var data = Data();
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

            Assert.Single(output.Split("Claim your reward").Skip(1));
            Assert.Equal(6, (int)Save(data)["Credits"]["_count"]);
        }

        [Fact]
        public void ALockedBlockerOffersItsPackAndOnlyAPaidPurchaseUnlocksIt()
        {
            var data = Data();
            var blocker = "MapCanvas/Map/MapContent/Blockers/Blocker_DiscoveryPack";
            var offer = new[] { "tap " + blocker, "wait 2", "tap " + Dialog + "RightButton", "wait 2" };
            var buy = "tap DialogCanvas/PurchasePackDialog(Clone)/Content/GeneralButton";
            var output = HostRun.RunIn(data, "game", new[] { "frames 3" }
                .Concat(offer).Concat(new[] { "show", buy, "wait 1", "call " + blocker + " get_Status" })
                .Concat(offer).Concat(new[] { PayNext, buy, "wait 3", "call " + blocker + " get_Status" }).ToArray());

            Assert.Contains("Title: DISCOVERY", output);
            Assert.Contains("Label: Buy for $0.99", output);
            Assert.Contains("billing: pack_discovery declined", output);
            Assert.Contains("Locked\n", output);
            Assert.EndsWith("Unlocked\n", output);
            Assert.Equal(8, (int)Save(data)["Credits"]["_count"]);
            Assert.Equal(new[] { 1 }, Save(data)["BoughtLevelPacks"].ToObject<int[]>());
        }
    }
}
