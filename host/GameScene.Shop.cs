// The shop of the game's scene: the screen with its credits text, the scroll view whose content
// takes the item rows (the rows of ShopItemsStorage and the social buttons, which ShopScreen builds
// from its prefabs in src/Resources/Shop; the video ads and app promotion rows, which it never
// builds, lie in the content as scene objects) and the two pull texts. It starts active, as in the
// scene: ShopScreen's Awake hides it. Also the map's shop button, the ads manager (the ad provider's
// answers are its public on* methods: a run calls onRewardedVideoClosed true), and a phone without
// the promoted app.
using com.fenvito.blackbox.Gameplay.Advertisement;
using com.fenvito.blackbox.Gameplay.Maps;
using com.fenvito.blackbox.Gameplay.Shop;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;

namespace Host
{
    internal static partial class GameScene
    {
        private static ShopScreen ShopScreen(GameObject canvas)
        {
            Add(null, "AdsManager", typeof(AdsManager));
            // The Java side finds no launch intent for a package that is not installed.
            Device.Set("com.unity3d.player.UnityPlayer.currentActivity.getPackageManager", "getLaunchIntentForPackage", new object[0], null);

            var screen = Add(canvas, "ShopScreen", typeof(RectTransform), typeof(CanvasGroup), typeof(ShopScreen));
            Stretch(screen);
            var shop = screen.GetComponent<ShopScreen>();
            Set(shop, "_hintsCount", Add(screen, "Credits", typeof(RectTransform), typeof(Text)).GetComponent<Text>());

            var scroll = Add(screen, "Scroll", typeof(RectTransform), typeof(CustomScrollRect));
            Stretch(scroll);
            var content = Add(scroll, "Content", typeof(RectTransform));
            // The rows make the content taller than the screen; it starts at the top.
            var contentRect = content.GetComponent<RectTransform>();
            contentRect.anchorMin = new Vector2(0f, 1f);
            contentRect.anchorMax = Vector2.one;
            contentRect.pivot = new Vector2(0.5f, 1f);
            contentRect.sizeDelta = new Vector2(0f, ScreenSize.y * 1.5f);
            var scrollRect = scroll.GetComponent<CustomScrollRect>();
            scrollRect.content = contentRect;
            scrollRect.viewport = scroll.GetComponent<RectTransform>();
            scrollRect.horizontal = false;
            Set(shop, "_scrollRect", scrollRect);

            var videoAds = Resources.Load<ShopVideoAdsItem>("Shop/ShopVideoAdsItem");
            var appPromotion = Resources.Load<AppPromotionItem>("Shop/AppPromotionItem");
            Object.Instantiate(videoAds, content.transform).name = "ShopVideoAdsItem";
            Object.Instantiate(appPromotion, content.transform).name = "AppPromotionItem";
            Set(shop, "_shopItemPrefab", Resources.Load<ShopItem>("Shop/ShopItem"));
            Set(shop, "_socialButtonsPrefab", Resources.Load<SocialButtonsItem>("Shop/SocialButtonsItem"));
            Set(shop, "_videoAdsItemPrefab", videoAds);
            Set(shop, "_appPromotionItemPrefab", appPromotion);

            Set(shop, "_topPullText", PullText(screen, "TopPullText", scrollRect, PullTextType.Top));
            Set(shop, "_bottomPullText", PullText(screen, "BottomPullText", scrollRect, PullTextType.Bottom));
            Set(shop, "_softCloseThreshold", 0.2f);
            Set(shop, "_hardCloseThreshold", 0.5f);
            Set(shop, "_revealTime", 0.5f);
            Set(shop, "_closeTime", 0.5f);
            return shop;
        }

        /// <summary>The map's shop button: it pulses until the shop was opened once, and opens it.</summary>
        private static void ShopButton(GameObject mapCanvas, GameObject map)
        {
            var button = Add(mapCanvas, "MapShopButton", typeof(RectTransform), typeof(Image), typeof(Button), typeof(Animator), typeof(MapShopButton));
            button.GetComponent<MapShopButton>().PulseAnimator = button.GetComponent<Animator>();
            button.GetComponent<Button>().onClick.AddListener(map.GetComponent<MapControlsBehaviour>().OpenShop);
        }
    }
}
