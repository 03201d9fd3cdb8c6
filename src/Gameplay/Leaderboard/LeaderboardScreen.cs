/*
 * Pull-to-close leaderboard screen. Open loads the entries and slides the scroll content up from
 * far below while fading in. Once the screen is open, Update watches overscroll past either end of
 * the list and closes when the pull is far enough. Closing slides the content off in the pull
 * direction, destroys the spawned rows and deactivates the object. InputBlock stays active for the
 * whole of each transition.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using com.fenvito.blackbox.Core;
using com.fenvito.blackbox.Gameplay.Shop;
using com.fenvito.blackbox.Gameplay.Socials;
using com.fenvito.blackbox.Localization;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace com.fenvito.blackbox.Gameplay.Leaderboard
{
    public class LeaderboardScreen : MonoBehaviour
    {
        /// <summary>
        /// Distance, in content units, at which the list sits off screen before the reveal and
        /// after a close.
        /// </summary>
        private const float ScrollContentYOffset = 5000f;

        [SerializeField]
        private LeaderboardItem _leaderboardItemPrefab;
        [SerializeField]
        private LeaderboardInviteFriendItem _leaderboardInviteFriendItemPrefab;
        [SerializeField]
        private float _revealTime;
        [SerializeField]
        private CustomScrollRect _scrollRect;
        [SerializeField]
        private float _closeTime;
        /// <summary>
        /// Fractions of the canvas height that an overscroll must reach: passing the soft one
        /// closes the screen when the drag ends, passing the hard one closes it at once.
        /// </summary>
        [SerializeField]
        [Range(0f, 1f)]
        private float _softCloseThreshold;
        [SerializeField]
        [Range(0f, 1f)]
        private float _hardCloseThreshold;
        [SerializeField]
        private PullTextControl _topPullText;
        [SerializeField]
        private PullTextControl _bottomPullText;
        [SerializeField]
        private Text _title;

        private CanvasGroup _canvasGroup;
        private RectTransform _canvasRectTransform;

        private IList<GameObject> _itemsObjects;

        /// <summary>
        /// _isScreenOpened gates the checks in Update, while _isSoftCloseTriggered is recomputed
        /// every frame and read when a drag ends.
        /// </summary>
        private bool _isScreenOpened = false;
        private bool _isSoftCloseTriggered = false;
        private void Awake()
        {
            _canvasGroup = GetComponent<CanvasGroup>();
            _canvasRectTransform = GetComponentInParent<Canvas>().GetComponent<RectTransform>();

            _topPullText.Init();
            _bottomPullText.Init();

            _scrollRect.OnEndDragEvent.AddListener(OnScrollEndDrag);
            _scrollRect.enabled = false;
            _scrollRect.content.anchoredPosition = Vector2.down * ScrollContentYOffset;

            _canvasGroup.alpha = 0;

            _itemsObjects = new List<GameObject>();

            _title.text = MonoSingleton<LocalizationManager>.Instance.GetString("LeaderboardScreen.Title");

            gameObject.SetActive(false);
        }

        public void Open()
        {
            MonoSingleton<InputBlock>.Instance.Activate(true);

            gameObject.SetActive(true);
            _canvasGroup.alpha = 0;

            // Set again because a previous close leaves the content 5000 units above or below.
            _scrollRect.content.anchoredPosition = Vector2.down * ScrollContentYOffset;

            _topPullText.Activate(false);
            _bottomPullText.Activate(false);

            LoadData();
            StartCoroutine(OpenRoutine());
        }

        public bool CanLoadData()
        {
            return FacebookConnector.CanLoadLeaderboard();
        }
        
        /// <summary>
        /// Scrolling stays disabled until the reveal tween is due. Position and velocity are then
        /// forced to zero, so the list starts at rest at the top before drag input is allowed.
        /// </summary>
        private IEnumerator OpenRoutine()
        {
            _scrollRect.content.DOAnchorPosY(0, _revealTime, true);
            _canvasGroup.DOFade(1, _revealTime);
            yield return new WaitForSeconds(_revealTime);

            _scrollRect.content.anchoredPosition = Vector2.zero;
            _scrollRect.velocity = Vector2.zero;
            _isScreenOpened = true;
            _scrollRect.enabled = true;

            _topPullText.Activate(true);
            _bottomPullText.Activate(true);

            MonoSingleton<InputBlock>.Instance.Activate(false);
        }

        /// <summary>
        /// Ending a drag past the soft threshold closes the screen: at the bottom end the list
        /// leaves upward, otherwise downward.
        /// </summary>
        private void OnScrollEndDrag()
        {
            if (_isSoftCloseTriggered)
            {
                Close(_scrollRect.verticalNormalizedPosition <= 0);
            }
        }
        private void Update()
        {
            if (_isScreenOpened)
            {
                // offset is how far the content is from zero. Past the top this is only the
                // overscroll; at the bottom it also includes the list's normal scroll range.
                float offset = Mathf.Abs(_scrollRect.content.anchoredPosition.y);
                float normalizedPosition = _scrollRect.verticalNormalizedPosition;
                if (normalizedPosition >= 1)
                {
                    // Example: a canvas 1000 high with a soft fraction of 0.2 gives 200 units. A
                    // 100-unit pull sets the top progress to 0.5, and 200 or more arms the soft
                    // close.
                    float softThreshold = _canvasRectTransform.rect.height * _softCloseThreshold;
                    _isSoftCloseTriggered = offset >= softThreshold;
                    _topPullText.SetProgress(offset / softThreshold);

                    float hardThreshold = _canvasRectTransform.rect.height * _hardCloseThreshold;
                    if (offset >= hardThreshold)
                    {
                        Close(false);
                    }
                }
                else if (normalizedPosition <= 0)
                {
                    // The scroll range beyond the viewport is added, so only the overscroll
                    // counts. Example: content 1500 high, canvas 1000 and a soft fraction of 0.2
                    // give contentOffset 500 and a threshold of 700, so 200 units of overscroll
                    // arm the close. If contentOffset is zero or less, nothing is added.
                    float contentOffset = _scrollRect.content.rect.height - _canvasRectTransform.rect.height;
                    float softThreshold = contentOffset > 0 ? _canvasRectTransform.rect.height * _softCloseThreshold + contentOffset : _canvasRectTransform.rect.height * _softCloseThreshold;
                    _isSoftCloseTriggered = offset >= softThreshold;
                    _bottomPullText.SetProgress(offset / softThreshold);

                    float hardThreshold = contentOffset > 0 ? _canvasRectTransform.rect.height * _hardCloseThreshold + contentOffset : _canvasRectTransform.rect.height * _hardCloseThreshold;
                    if (offset >= hardThreshold)
                    {
                        Close(true);
                    }
                }
                else
                {
                    // Between the two ends nothing can close, so the soft trigger is disarmed.
                    _isSoftCloseTriggered = false;
                }
            }
        }

        /// <summary>
        /// Clearing _isScreenOpened stops Update from calling Close again on later frames while the
        /// content is still past a threshold.
        /// </summary>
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
            // isUpSide true sends the content 5000 units up; false sends it 5000 down. The rows
            // are destroyed only after this slide-out.
            _scrollRect.content.DOAnchorPosY(ScrollContentYOffset * (isUpSide ? 1 : -1), _closeTime);
            _canvasGroup.DOFade(0, _closeTime);
            yield return new WaitForSeconds(_closeTime);

            foreach (GameObject itemObject in _itemsObjects)
            {
                Destroy(itemObject);
            }
            _itemsObjects.Clear();

            MonoSingleton<InputBlock>.Instance.Activate(false);

            gameObject.SetActive(false);
        }

        private void LoadData()
        {
            // The player's completed-challenge count is sent as the score string. A null list
            // closes the screen downward. Otherwise one row is spawned per entry, in order,
            // followed by a single invite row at the end.
            FacebookConnector.LoadLeaderboard(Game.DataKeeper.Data.GetCompletedChallengesCount().ToString(), (items) =>
            {
                // An answer that comes once the screen is closed is dropped; the next Open loads again.
                if (!gameObject.activeInHierarchy)
                {
                    return;
                }

                if (items == null)
                {
                    Close(false);
                    return;
                }

                foreach (LeaderboardItemData item in items)
                {
                    LeaderboardItem itemObject = Instantiate(_leaderboardItemPrefab, _scrollRect.content);
                    itemObject.Initialize(item);
                    _itemsObjects.Add(itemObject.gameObject);
                }

                LeaderboardInviteFriendItem inviteFriendItem = Instantiate(_leaderboardInviteFriendItemPrefab, _scrollRect.content);
                _itemsObjects.Add(inviteFriendItem.gameObject);
            });
        }
    }
}
