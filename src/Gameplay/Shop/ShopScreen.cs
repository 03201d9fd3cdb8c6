/*
 * Runs the shop as a full-screen list that slides in from below and is dismissed by pulling past
 * either end. Awake builds one ShopItem per stored item plus the social buttons, then hides the
 * screen. Open blocks input while the content tweens up and fades in, and only then enables
 * scrolling and the pull labels. While open, each frame measures overscroll at the top or bottom
 * against canvas-relative thresholds. Passing the hard threshold closes at once; passing the soft
 * one closes when the drag ends. Closing tweens the content away in the pull direction and, if a
 * purchase completed meanwhile, shows a thank-you dialog that grants bonus credits.
 */
using System.Collections;
using com.fenvito.blackbox.Core;
using com.fenvito.blackbox.Gameplay.Purchases;
using com.fenvito.blackbox.Gameplay.UI.Dialogs;
using com.fenvito.blackbox.Localization;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace com.fenvito.blackbox.Gameplay.Shop
{
    public class ShopScreen : MonoBehaviour
    {
        /// <summary>
        /// Hidden position of the content: below the screen before opening, and above or below it
        /// after closing.
        /// </summary>
        private const float ScrollContentYOffset = 5000f;

        private RectTransform _canvasRectTransform;
        private CanvasGroup _canvasGroup;
        private bool _isScreenOpened;
        private bool _isSoftCloseTriggered;
        /// <summary>
        /// Set by a completed purchase during the current opening and read after the close
        /// animation to decide on the thank-you dialog.
        /// </summary>
        private bool _itemPurchased;

        [SerializeField]
        private CustomScrollRect _scrollRect;

        [SerializeField]
        private ShopItem _shopItemPrefab;

        [SerializeField]
        private SocialButtonsItem _socialButtonsPrefab;

        [SerializeField]
        private ShopVideoAdsItem _videoAdsItemPrefab;

        [SerializeField]
        private AppPromotionItem _appPromotionItemPrefab;

        /// <summary>
        /// Fractions of canvas height the pull must reach: the soft one arms a close on release,
        /// and the hard one closes immediately.
        /// </summary>
        [SerializeField]
        [Range(0, 1)]
        private float _softCloseThreshold;

        [SerializeField]
        [Range(0, 1)]
        private float _hardCloseThreshold;

        [SerializeField]
        private PullTextControl _topPullText;

        [SerializeField]
        private PullTextControl _bottomPullText;

        [SerializeField]
        private float _revealTime;

        [SerializeField]
        private float _closeTime;

        [SerializeField]
        private Text _hintsCount;

        /// <summary>
        /// Extra credits granted from the thank-you dialog after a purchase, on top of the item's
        /// own amount.
        /// </summary>
        [SerializeField]
        private int _purchaseBonus = 1;

        private void Awake()
        {
            _canvasRectTransform = GetComponentInParent<Canvas>().GetComponent<RectTransform>();
            _canvasGroup = GetComponent<CanvasGroup>();
            var shopItemsData = ShopItemsStorage.Instance.ShopItems;
            for (var i = 0; i < shopItemsData.Count; i++)
            {
                var shopItem = Instantiate(_shopItemPrefab, _scrollRect.content);
                shopItem.Initialize(shopItemsData[i]);
            }
            Instantiate(_socialButtonsPrefab, _scrollRect.content);

            _topPullText.Init();
            _bottomPullText.Init();
            _scrollRect.OnEndDragEvent.AddListener(OnScrollEndDrag);
            // Scrolling stays off until OpenRoutine finishes, so the content cannot be dragged
            // during the reveal.
            _scrollRect.enabled = false;
            _scrollRect.content.anchoredPosition = Vector2.down * ScrollContentYOffset;
            _canvasGroup.alpha = 0f;
            MonoSingleton<PurchaseManager>.Instance.ShopItemPurchaseComplete += OnShopItemPurchaseComplete;
            // The screen starts hidden, but Awake has already built the items before the first
            // Open.
            gameObject.SetActive(false);
        }

        private void Start()
        {
            // Keeps the credit text current when credits change, including the purchase and dialog
            // bonuses.
            Game.DataKeeper.Data.Credits.CountChanged += OnHintsCountChanged;
        }

        private void Update()
        {
            if (_isScreenOpened)
            {
                // Uses the absolute content offset in canvas units.
                var offset = Mathf.Abs(_scrollRect.content.anchoredPosition.y) ;
                var normalizedScrollPosition = _scrollRect.verticalNormalizedPosition;
                // At or past the top edge the content is pulled down. With canvas 1000 and soft
                // 0.2 the threshold is 200, so an offset of 150 shows progress 0.75 and does not
                // arm a close.
                if (normalizedScrollPosition >= 1)
                {
                    var threshold = _canvasRectTransform.rect.height * _softCloseThreshold;
                    _isSoftCloseTriggered = offset >= threshold;
                    _topPullText.SetProgress(offset / threshold);

                    var hardThreshold = _canvasRectTransform.rect.height * _hardCloseThreshold;
                    if (offset >= hardThreshold)
                    {
                        // Pulled down past the hard limit, so false sends the content down off
                        // screen.
                        Close(false);
                    }
                }
                else if (normalizedScrollPosition <= 0)
                {
                    // Content taller than the canvas already sits at offset deltaContentHeight
                    // when merely scrolled to the bottom, so both thresholds add it. Content 1600
                    // on canvas 1000 gives 600, so soft 0.2 needs an offset of 800.
                    var deltaContentHeight = _scrollRect.content.rect.height - _canvasRectTransform.rect.height;
                    var threshold = deltaContentHeight > 0 ? _canvasRectTransform.rect.height * _softCloseThreshold + deltaContentHeight : _canvasRectTransform.rect.height * _softCloseThreshold;
                    _isSoftCloseTriggered = offset >= threshold;

                    _bottomPullText.SetProgress(offset / threshold);

                    var hardThreshold = deltaContentHeight > 0 ? _canvasRectTransform.rect.height * _hardCloseThreshold + deltaContentHeight : _canvasRectTransform.rect.height * _hardCloseThreshold;
                    if (offset >= hardThreshold)
                    {
                        // Pulled up past the hard limit, so true sends the content up off screen.
                        Close(true);
                    }
                }
                else
                {
                    // Inside the normal scroll range nothing is armed, so releasing there never
                    // closes.
                    _isSoftCloseTriggered = false;
                }
            }
        }

        private void OnScrollEndDrag()
        {
            if (_isSoftCloseTriggered)
            {
                // The close direction follows which end is being pulled at release.
                Close(_scrollRect.verticalNormalizedPosition <= 0);
            }
        }

        public void Open()
        {
            // Input stays blocked until OpenRoutine ends.
            MonoSingleton<InputBlock>.Instance.Activate(true);
            gameObject.SetActive(true);
            _canvasGroup.alpha = 0;
            _scrollRect.content.anchoredPosition = Vector2.down * ScrollContentYOffset;
            _itemPurchased = false;
            _isSoftCloseTriggered = false;
            // Resets both pull labels to their zero-progress text and start position before the
            // reveal.
            _topPullText.Activate(false);
            _bottomPullText.Activate(false);
            OnHintsCountChanged();
            StartCoroutine(OpenRoutine());
        }

        private IEnumerator OpenRoutine()
        {
            // Tweens the content from -ScrollContentYOffset to 0 with pixel snapping while the
            // fade runs over the same time.
            _scrollRect.content.DOAnchorPosY(0, _revealTime, true);
            _canvasGroup.DOFade(1f, _revealTime);

            yield return new WaitForSeconds(_revealTime);
            // Forces an exact resting state after the tween and clears velocity, so the ScrollRect
            // does not keep moving once enabled.
            _scrollRect.content.anchoredPosition = Vector2.zero;
            _scrollRect.velocity = Vector2.zero;
            _isScreenOpened = true;
            _scrollRect.enabled = true;
            _topPullText.Activate(true);
            _bottomPullText.Activate(true);
            MonoSingleton<InputBlock>.Instance.Activate(false);
        }

        private void Close(bool isUpSide)
        {
            MonoSingleton<InputBlock>.Instance.Activate(true);
            _isScreenOpened = false;
            _scrollRect.enabled = false;
            _topPullText.Activate(false);
            _bottomPullText.Activate(false);
            StartCoroutine(CloseRoutine(isUpSide));
        }

        private IEnumerator CloseRoutine(bool isUpSide)
        {
            // Moves away in the pull direction: +ScrollContentYOffset for bottom pulls and
            // -ScrollContentYOffset for top pulls.
            _scrollRect.content.DOAnchorPosY(ScrollContentYOffset * (isUpSide ? 1 : -1), _closeTime);
            _canvasGroup.DOFade(0f, _closeTime);

            yield return new WaitForSeconds(_closeTime);

            if (_itemPurchased)
            {
                var dialogConfiguration = DialogConfigurations.ThanksForSupportDialog;
                var dialog = DialogSystem.ShowGenericDialog(dialogConfiguration, 0, true);
                // The bonus is granted when the dialog's first button is pressed, not when the
                // dialog is shown.
                dialogConfiguration.Buttons[0].Action = () =>
                {
                    Game.DataKeeper.Data.Credits.Count += _purchaseBonus;
                    Game.DataKeeper.Save();
                    dialog.Hide();
                };
            }

            MonoSingleton<InputBlock>.Instance.Activate(false);
            // Deactivating also stops Update until the next Open.
            gameObject.SetActive(false);
        }

        private void OnShopItemPurchaseComplete(int shopItemId, string transactionId)
        {
            var purchasedHint = ShopItemsStorage.GetShopItemById(shopItemId);
            // Unknown ids are ignored and do not lead to the thank-you dialog.
            if (purchasedHint != null)
            {
                ProcessShopItemPurchase(purchasedHint);
                _itemPurchased = true;
            }
        }

        private void ProcessShopItemPurchase(ShopItemData shopItem)
        {
            switch (shopItem.ItemType)
            {
                // Hint items add their Amount to credits; the save below runs whatever the type.
                case ShopItemType.Hint:
                    Game.DataKeeper.Data.Credits.Count += shopItem.Amount;
                    break;

                case ShopItemType.AllHints:
                    break;

                case ShopItemType.AllGoldHints:
                    break;

                case ShopItemType.Donate:
                    break;
            }
            Game.DataKeeper.Save();
        }

        private void OnHintsCountChanged()
        {
            // The localized term is used as a format string, with the credit count as its first
            // argument.
            _hintsCount.text = string.Format(MonoSingleton<LocalizationManager>.Instance.GetString("ShopScreen.CreditsAmount"), Game.DataKeeper.Data.Credits.Count);
        }
    }
}
