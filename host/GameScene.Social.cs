// The social screens of the game's scene: the credits screen (its scroll content, link and close
// buttons) and the leaderboard screen (its scroll content, title, pull texts and row prefabs), as
// CreditsScreen, LeaderboardScreen and PullTextControl read them. Both start active, as in the
// scene: their Awake hides them.
using com.fenvito.blackbox.Gameplay.Credits;
using com.fenvito.blackbox.Gameplay.Leaderboard;
using com.fenvito.blackbox.Gameplay.Shop;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Host
{
    internal static partial class GameScene
    {
        private static CreditsScreen CreditsScreen(GameObject canvas)
        {
            var screen = Stretch(Add(canvas, "CreditsScreen", typeof(RectTransform), typeof(CanvasGroup), typeof(CreditsScreen))).gameObject;
            var credits = screen.GetComponent<CreditsScreen>();
            Set(credits, "_scrollRect", SocialScrollView(screen));
            Set(credits, "_revealTime", 0.5f);
            Set(credits, "_closeTime", 0.5f);
            BindClick(Add(screen, "LinkButton", typeof(RectTransform), typeof(Image), typeof(Button)), credits, "OpenLink");
            BindClick(Add(screen, "CloseButton", typeof(RectTransform), typeof(Image), typeof(Button)), credits, "Close");
            return credits;
        }

        private static LeaderboardScreen LeaderboardScreen(GameObject canvas)
        {
            var screen = Stretch(Add(canvas, "LeaderboardScreen", typeof(RectTransform), typeof(CanvasGroup), typeof(LeaderboardScreen))).gameObject;
            var leaderboard = screen.GetComponent<LeaderboardScreen>();
            var scrollRect = SocialScrollView(screen);
            Set(leaderboard, "_scrollRect", scrollRect);
            Set(leaderboard, "_leaderboardItemPrefab", Resources.Load<LeaderboardItem>("Leaderboard/LeaderboardItem"));
            Set(leaderboard, "_leaderboardInviteFriendItemPrefab", Resources.Load<LeaderboardInviteFriendItem>("Leaderboard/LeaderboardInviteFriendItem"));
            Set(leaderboard, "_title", Add(screen, "Title", typeof(RectTransform), typeof(Text)).GetComponent<Text>());
            Set(leaderboard, "_revealTime", 0.5f);
            Set(leaderboard, "_closeTime", 0.5f);
            Set(leaderboard, "_softCloseThreshold", 0.2f);
            Set(leaderboard, "_hardCloseThreshold", 0.4f);
            Set(leaderboard, "_topPullText", PullText(screen, "TopPullText", scrollRect, PullTextType.Top));
            Set(leaderboard, "_bottomPullText", PullText(screen, "BottomPullText", scrollRect, PullTextType.Bottom));
            return leaderboard;
        }

        /// <summary>A full-screen scroll view whose content is a screen high.</summary>
        private static CustomScrollRect SocialScrollView(GameObject screen)
        {
            var view = Add(screen, "ScrollView", typeof(RectTransform), typeof(Image), typeof(CustomScrollRect));
            Stretch(view);
            var content = Add(view, "Content", typeof(RectTransform)).GetComponent<RectTransform>();
            content.sizeDelta = ScreenSize;
            var scrollRect = view.GetComponent<CustomScrollRect>();
            scrollRect.content = content;
            scrollRect.viewport = view.GetComponent<RectTransform>();
            scrollRect.horizontal = false;
            return scrollRect;
        }

        /// <summary>The button's click calls the method on the target, as a scene binds it.</summary>
        private static void BindClick(GameObject button, Component target, string method) =>
            button.GetComponent<Button>().onClick.calls.Add(new PersistentCall { target = target, method = method });
    }
}
