// The hint screen of the game's scene: the screen with its buttons, the level screenshot and the
// pager of the four hint cards (card 0 the gold hint, 1 to 3 the normal ones), as HintScreen,
// HintCard, TextTypingEffect and ScrollSnapRect read them. It starts active, as in the scene:
// HintScreen's Awake hides it.
using com.fenvito.blackbox.Framework.UI;
using com.fenvito.blackbox.Gameplay.Hints;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    internal static partial class GameScene
    {
        /// <summary>
        /// Builds the screen, then its pager and cards. Each part goes to Set with the name of the
        /// HintScreen or HintCard field it fills, and the finished HintScreen is returned.
        /// </summary>
        private static HintScreen HintScreen(GameObject canvas)
        {
            var screen = Add(canvas, "HintScreen", typeof(RectTransform), typeof(CanvasGroup), typeof(HintScreen));
            Stretch(screen);
            var hints = screen.GetComponent<HintScreen>();
            Set(hints, "_mask", Add(screen, "Mask", typeof(RectTransform), typeof(Image)).GetComponent<Image>());
            Set(hints, "_credits", Add(screen, "Credits", typeof(RectTransform), typeof(Text)).GetComponent<Text>());
            var reveal = LabelledButton(screen, "RevealButton");
            Set(hints, "_revealButton", reveal);
            // The cost text sits inside the reveal button, next to the Label that LabelledButton
            // gives it; the coin image does the same on the share button.
            Set(hints, "_revealCost", Add(reveal.gameObject, "Cost", typeof(RectTransform), typeof(Text)).GetComponent<Text>());
            Set(hints, "_learnMoreButton", LabelledButton(screen, "LearnMoreButton"));
            var share = LabelledButton(screen, "ShareButton");
            Set(hints, "_shareButton", share);
            Set(hints, "_shareButtonCoinImage", Add(share.gameObject, "Coin", typeof(RectTransform), typeof(Image)).GetComponent<Image>());
            // The close button is built without a Label child, unlike the buttons made by
            // LabelledButton.
            Set(hints, "_closeButton", Add(screen, "CloseButton", typeof(RectTransform), typeof(Image), typeof(Button)).GetComponent<Button>());
            Set(hints, "_levelScreenshot", Add(screen, "LevelScreenshot", typeof(RectTransform), typeof(RawImage)).GetComponent<RawImage>());
            Set(hints, "_screenshotFrame", Add(screen, "ScreenshotFrame", typeof(RectTransform), typeof(Image)).GetComponent<Image>());

            // The pager: a full-screen view whose content holds one card a page.
            var pager = Add(screen, "Cards", typeof(RectTransform), typeof(ScrollRect), typeof(ScrollSnapRect));
            Stretch(pager);
            var content = Add(pager, "Content", typeof(RectTransform));
            var contentRect = content.GetComponent<RectTransform>();
            // Content is anchored and pivoted at the middle of its left edge, so it starts at the
            // view's left side and its width of four screens runs to the right.
            contentRect.anchorMin = contentRect.anchorMax = contentRect.pivot = new Vector2(0f, 0.5f);
            contentRect.sizeDelta = new Vector2(ScreenSize.x * 4f, ScreenSize.y);
            var scrollRect = pager.GetComponent<ScrollRect>();
            scrollRect.content = contentRect;
            scrollRect.vertical = false;
            Set(hints, "_scrollSnapRect", pager.GetComponent<ScrollSnapRect>());

            // Four cards, to match the content width of four screens set above; changing the count
            // means changing both.
            var cards = new HintCard[4];
            for (int i = 0; i < cards.Length; i++)
            {
                var card = Add(content, i == 0 ? "GoldHintCard" : "HintCard" + i, typeof(RectTransform), typeof(Image), typeof(Button), typeof(HintCard));
                var rect = card.GetComponent<RectTransform>();
                rect.anchorMin = rect.anchorMax = new Vector2(0f, 0.5f);
                rect.sizeDelta = ScreenSize;
                // Card i is centred i + 0.5 screen widths from the content's left edge, so it
                // covers exactly page i. With a width W, card 0 spans 0 to W and card 3 spans 3W
                // to 4W.
                rect.anchoredPosition = new Vector2(ScreenSize.x * (i + 0.5f), 0f);
                cards[i] = card.GetComponent<HintCard>();
                // Index 0 is the gold card, as its name above shows.
                Set(cards[i], "_hintIndex", i);
                var text = Add(card, "HintText", typeof(RectTransform), typeof(Text), typeof(TextTypingEffect));
                Set(cards[i], "_hintText", text.GetComponent<Text>());
                Set(cards[i], "_textTypingEffect", text.GetComponent<TextTypingEffect>());
                Set(cards[i], "_lockedState", Add(card, "LockedState", typeof(RectTransform)));
            }
            Set(hints, "_hintCards", cards);
            return hints;
        }

        /// <summary>
        /// Makes an Image and a Button with a child Label text. The Button is returned so that
        /// callers can hang more children, such as Cost and Coin, on its object.
        /// </summary>
        private static Button LabelledButton(GameObject parent, string name)
        {
            var button = Add(parent, name, typeof(RectTransform), typeof(Image), typeof(Button));
            Add(button, "Label", typeof(RectTransform), typeof(Text));
            return button.GetComponent<Button>();
        }
    }
}
