/*
 * Shows the hint screen for one challenge box: a mask grows from the box's position to reveal the
 * hint cards, a capture of the level, and buttons to reveal, buy or share.
 * HintsManager.ShowHintScreen calls Init before activating the object, so OnEnable and
 * OpeningRoutine can rely on _box being set. While the screen is open, Update polls the scroll
 * position to decide which buttons show. Reveal clicks spend credits and persist through
 * HintsManager and DataKeeper. Closing shrinks the mask before deactivating the object. Shared
 * state lives in _currentHintCost, the capture file under the persistent data path, and two
 * PlayerPrefs flags for one-time rewards.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.IO;
using DG.Tweening;
using Framework.Enums;
using com.fenvito.blackbox.Framework.Events;
using com.fenvito.blackbox.Framework.Extensions;
using com.fenvito.blackbox.Gameplay.Boxes;
using com.fenvito.blackbox.Gameplay.Challenges;
using com.fenvito.blackbox.PlatformToolkit;
using com.fenvito.blackbox.Core;
using com.fenvito.blackbox.Gameplay.Data;
using com.fenvito.blackbox.Gameplay.Events;
using com.fenvito.blackbox.Framework.UI;
using com.fenvito.blackbox.Utils;
using com.fenvito.blackbox.Framework.Core;
using com.fenvito.blackbox.Gameplay.Purchases;
using com.fenvito.blackbox.Gameplay.Socials;
using com.fenvito.blackbox.Gameplay.UI.Dialogs;
using com.fenvito.blackbox.Gameplay.Levels;
using com.fenvito.blackbox.Localization;

namespace com.fenvito.blackbox.Gameplay.Hints
{
    public class HintScreen : MonoBehaviour
    {
        /// <summary>
        /// The mask's sizeDelta is tweened between these two over _transitionDuration: the nearly
        /// zero size for the hidden state and the large one for the fully open state, in both
        /// directions.
        /// </summary>
        private static readonly Vector3 InitialMaskSize = Vector3.one * 0.001f;
        private static readonly Vector3 TargetMaskSize = Vector3.one * 5000f;

        public event System.Action OnOpen;
        public event System.Action OnClose;
        public event System.Action<Vector2> HintIndexChanged;

        public bool IsActive { get; private set; }
        public Button CloseButton { get { return _closeButton; } }

        /// <summary>
        /// Relative name passed to ScreenCapture.CaptureScreenshot; the load, share and delete
        /// steps all look for it under Application.persistentDataPath.
        /// </summary>
        private const string ScreenshotName = "share_screenshot.png";

        [SerializeField] private Image _mask;
        [SerializeField] private Text _credits;
        [SerializeField] private Button _revealButton;
        [SerializeField] private Text _revealCost;
        [SerializeField] private Button _learnMoreButton;
        [SerializeField] private Button _shareButton;
        [SerializeField] private Button _closeButton;
        [SerializeField] private RawImage _levelScreenshot;
        [SerializeField] private Image _screenshotFrame;
        [SerializeField] private ScrollSnapRect _scrollSnapRect;
        [SerializeField] private Image _shareButtonCoinImage;

        [SerializeField] private float _transitionDuration = 0.35f;

        /// <summary>
        /// Indexed by scroll element: element i shows _hintCards[i]. Slot 0 is the card the gold
        /// purchase reveals.
        /// </summary>
        [SerializeField] private HintCard[] _hintCards = new HintCard[4];

        /// <summary>
        /// _shareBonus and _overboardBonus are the credit amounts added when the player presses the
        /// claim button of the share reward dialog and the all-hints-revealed dialog.
        /// </summary>
        [SerializeField] private int _shareBonus = 1;
        [SerializeField] private int _overboardBonus = 1;
        
        
        private	CanvasGroup _canvasGroup;
        private	Box _box;

        /// <summary>
        /// Price of the next normal reveal: 1 plus the number of normal cards already revealed, and
        /// gold cards never raise it. For example, with two normal hints already revealed, Init
        /// leaves it at 3.
        /// </summary>
        private int _currentHintCost;
        /// <summary>
        /// Scroll index seen on the previous Update, used to tell whether the user moved right or
        /// left.
        /// </summary>
        private int _currentHintIndex;

        /// <summary>
        /// Handle of the polling coroutine; it is null when none is running, so closing knows
        /// whether there is one to stop.
        /// </summary>
        private Coroutine _screenshotLoadingRoutine;

        private IScreenshotMonitor _screenshotMonitor;
        
        /// <summary>
        /// Must run before the object is activated. It resets the cost to 1 and recounts it from
        /// persisted reveal state, so reopening after earlier reveals resumes at the right price.
        /// When a level is found, its colour tints the share button, the close button and the
        /// frame.
        /// </summary>
        public void Init(Box challengeBox)
        {
            _box = challengeBox;
            
            _currentHintCost = 1; // first hint cost
            
            LevelConfig levelConfig = ScriptableSingleton<LevelsStorage>.Instance.GetLevelByChallengeId(challengeBox.AssignedChallengeId);
            if (levelConfig != null)
            {
                _shareButton.image.color = levelConfig.Color;
                _closeButton.image.color = levelConfig.Color;
                _screenshotFrame.color = levelConfig.Color;
            }
            
            // Each card gets its hint config and persisted revealed flag by the card's own
            // HintIndex, not by its array slot.
            for (int i = 0; i < _hintCards.Length; ++i)
            {
                HintCard hintCard = GetHintCard(i);
                if (hintCard != null)
                {
                    Hint hint = Game.HintsManager.GetHint(_box.AssignedChallengeId, hintCard.HintIndex);
                    bool isRevealed = Game.HintsManager.IsHintAlreadyRevealed(_box.AssignedChallengeId, hintCard.HintIndex);
                    hintCard.Init(hint, isRevealed);
                    
                    if (hintCard.HintType == HintType.Normal && hintCard.IsRevealed)
                    {
                        ++_currentHintCost;
                    }
                }
            }
            
            // Sharing is re-enabled on every Init, whatever state a previous opening left the
            // button in.
            _shareButton.interactable = true;
            
            // Refreshes the credits label now, since otherwise it only updates when the count
            // changes.
            OnCreditsCountChanged();
        }

        /// <summary>
        /// Wires the buttons and event subscriptions once, hides the canvas and shrinks the mask,
        /// then deactivates the object so it waits for ShowHintScreen. Scroll snap setup and the
        /// localized button labels are deferred to the end of the frame.
        /// </summary>
        private void Awake()
        {
            GameApplication.Instance.WaitForEndOfFrame(() =>
            {
                _scrollSnapRect.Init();
                
                _shareButton.GetComponentInChildren<Text>(true).text = LocalizationManager.Instance.GetString("HintScreen.ShareButton");
                _revealButton.GetComponentInChildren<Text>(true).text = LocalizationManager.Instance.GetString("HintScreen.ActivateButton");
                _learnMoreButton.GetComponentInChildren<Text>(true).text = LocalizationManager.Instance.GetString("HintScreen.LearnMoreButton");
            });
            
            _revealButton.onClick.AddListener(OnRevealBtnClick);
            _learnMoreButton.onClick.AddListener(OnLearnMoreBtnClick);
            _closeButton.onClick.AddListener(OnCloseBtnClick);
            _shareButton.onClick.AddListener(OnShareBtnClick);
            
            _canvasGroup = GetComponent<CanvasGroup>();
            _canvasGroup.alpha = 0f;
            
            _mask.rectTransform.sizeDelta = InitialMaskSize;
            
            // These handlers are delegates on other objects, so purchase completions and credit
            // changes reach this component even while the screen is hidden.
            PurchaseManager.Instance.GoldHintPurchaseComplete += OnGoldHintPurchaseComplete;
            Game.DataKeeper.Data.Credits.CountChanged += OnCreditsCountChanged;
            
            gameObject.SetActive(false);
            
            // The coin badge on the share button marks the one-time share reward, so it is hidden
            // once that reward has been claimed.
            if (HintScreenShareReward.RewardReceived())
            {
                _shareButtonCoinImage.gameObject.SetActive(false);
            }
        }

        private void OnEnable()
        {
            // Input stays blocked from here until the opening mask tween completes in
            // OpeningRoutine.
            InputBlock.Instance.Activate(true);
            
            OnOpen.SafeInvoke();

            IsActive = true;

            // Opens on element 1, the first card after slot 0. _currentHintIndex is set to match,
            // so Update raises no direction event on the first frame.
            _scrollSnapRect.SetCurrentElementIndex(1);
            _currentHintIndex = 1;
            
            // A new monitor is created on each opening and disposed in OnDisable; a screenshot
            // taken while the screen is open triggers the spoiler dialog.
            _screenshotMonitor = PlatformTools.Create<IScreenshotMonitor>();
            _screenshotMonitor.SetCallback(OnScreenshotTaken);
            _screenshotMonitor.StartListening();
            
            StartCoroutine(OpeningRoutine());
        }

        private IEnumerator OpeningRoutine()
        {
            // The canvas group is still at alpha 0 at the end of this frame, so the capture shows
            // the level rather than this screen.
            yield return new WaitForEndOfFrame();

            // Capture own window screenshot
            ScreenCapture.CaptureScreenshot(ScreenshotName);

            // The capture file is not read straight away; after this pause LoadScreenshotImage
            // keeps polling until the file exists.
            yield return new WaitForSeconds(0.5f);

            _screenshotLoadingRoutine = StartCoroutine(LoadScreenshotImage());

            _canvasGroup.alpha = 1f;
            // The mask starts centred on the tapped box on X and Y, so the screen appears to grow
            // out of it.
            _mask.rectTransform.SetPosition(_box.transform.position, Axis.X | Axis.Y);
            _mask.rectTransform.DOSizeDelta(TargetMaskSize, _transitionDuration).OnComplete(() => 
            {
                InputBlock.Instance.Activate(false);
            });

            yield return null;
        }

        /// <summary>
        /// Checks for the file once per frame and stops at the first hit. LoadImage replaces the
        /// placeholder 108 by 192 size with the image's own dimensions. The texture is destroyed
        /// when the closing tween completes.
        /// </summary>
        private IEnumerator LoadScreenshotImage()
        {
            string screenshotPath = Path.Combine(Application.persistentDataPath, ScreenshotName);
            while (true)
            {
                if (File.Exists(screenshotPath))
                {
                    Texture2D texture = new Texture2D(108, 192);
                    texture.LoadImage(File.ReadAllBytes(screenshotPath));
                    _levelScreenshot.texture = texture;
                    // Clearing the handle tells OnCloseBtnClick there is nothing left to stop.
                    _screenshotLoadingRoutine = null;
                    yield break;
                }
                yield return null;
            }
        }

        /// <summary>
        /// Runs every frame while the screen is active. A change in scroll index raises
        /// HintIndexChanged with Vector2.right for a higher index and Vector2.left for a lower one.
        /// The current card then picks the buttons: a revealed card shows neither, an unrevealed
        /// gold card shows Learn More, and an unrevealed normal card shows Reveal with the current
        /// cost.
        /// </summary>
        private void Update()
        {
            int currentIndex = _scrollSnapRect.GetCurrentElementIndex();
            if (currentIndex != _currentHintIndex)
            {
                if (currentIndex > _currentHintIndex)
                {
                    HintIndexChanged.SafeInvoke(Vector2.right);
                }
                else
                {
                    HintIndexChanged.SafeInvoke(Vector2.left);
                }
                _currentHintIndex = currentIndex;
            }

            HintCard hintCard = GetHintCard(currentIndex);
            if (hintCard != null)
            {
                if (hintCard.IsRevealed)
                {
                    _revealButton.gameObject.SetActive(false);
                    _learnMoreButton.gameObject.SetActive(false);
                }
                else if (hintCard.HintType == HintType.Gold)
                {
                    _revealButton.gameObject.SetActive(false);
                    _learnMoreButton.gameObject.SetActive(true);
                }
                else
                {
                    _revealCost.text = _currentHintCost.ToString();
                    _revealButton.gameObject.SetActive(true);
                    _learnMoreButton.gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// HintRevealRequested is dispatched before the credit check, so it also records attempts
        /// the player cannot afford. Credits are deducted only when they cover the cost. For a
        /// solved challenge the player is asked to confirm first, and the deduction and reveal then
        /// happen in that dialog's confirm button.
        /// </summary>
        private void OnRevealBtnClick()
        {
            int hintIndex = _scrollSnapRect.GetCurrentElementIndex();
            HintCard hintCard = GetHintCard(hintIndex);
            if (hintCard != null)
            {
                bool enoughCredits = Game.DataKeeper.Data.Credits.Count >= _currentHintCost;
                
                EventSystem.Dispatch(new HintRevealRequested(_box.AssignedChallengeId, hintIndex, _currentHintCost, enoughCredits));
                
                if (enoughCredits)
                {
                    if (Game.DataKeeper.Data.GetChallengeData(_box.AssignedChallengeId).Complete)
                    {
                        GenericDialogConfiguration challengeIsSolvedDialog = DialogConfigurations.HintRevealForSolvedChallenge;
                        GenericDialog dialog = DialogSystem.ShowGenericDialog(challengeIsSolvedDialog, dimAmount: 0f, closeOnClickOutside: true);
                        challengeIsSolvedDialog.Buttons[0].Action = dialog.Hide; // cancel button
                        // The closure captures hintIndex and reads _currentHintCost when pressed,
                        // so it reveals the card shown at click time at the price current on
                        // confirmation.
                        challengeIsSolvedDialog.Buttons[1].Action = () =>
                        {
                            Game.DataKeeper.Data.Credits.Count -= _currentHintCost;
                            ProceedHintReveal(hintIndex);
                            dialog.Hide();
                        };
                    }
                    else
                    {
                        Game.DataKeeper.Data.Credits.Count -= _currentHintCost;
                        ProceedHintReveal(hintIndex);
                    }
                }
                else
                {
                    GenericDialogConfiguration notEnoughCreditsDialog = DialogConfigurations.NotEnoughCreditsForHintReveal;
                    GenericDialog dialog = DialogSystem.ShowGenericDialog(notEnoughCreditsDialog, dimAmount: 0f, closeOnClickOutside: true);
                    notEnoughCreditsDialog.Buttons[0].Action = dialog.Hide; // OK button
                }
            }
        }

        /// <summary>
        /// Offers the gold hint for purchase. GoldHintOfferShown is dispatched with false when the
        /// player chooses to buy and with true when they decline. The reveal itself waits for
        /// OnGoldHintPurchaseComplete.
        /// </summary>
        private void OnLearnMoreBtnClick()
        {
            int hintIndex = _scrollSnapRect.GetCurrentElementIndex();
            HintCard hintCard = GetHintCard(hintIndex);
            if (hintCard != null)
            {
                GenericDialogConfiguration goldHintDialog = DialogConfigurations.GoldHintRevealDialog;
                GenericDialog dialog = DialogSystem.ShowGoldHintDialog(goldHintDialog);
                goldHintDialog.Buttons[0].Action = () =>
                {
                    EventSystem.Dispatch(new GoldHintOfferShown(_box.AssignedChallengeId, false));
                    PurchaseManager.Instance.BuyGoldHint(_box.AssignedChallengeId);
                    dialog.Hide();
                };
                goldHintDialog.Buttons[1].Action = () =>
                {
                    EventSystem.Dispatch(new GoldHintOfferShown(_box.AssignedChallengeId, true));
                    dialog.Hide();
                };
            }
        }

        /// <summary>
        /// Raised by PurchaseManager with the purchased challenge id. It marks hint 0 of that
        /// challenge revealed and saves, then reveals card slot 0 on this screen.
        /// </summary>
        private void OnGoldHintPurchaseComplete(int challengeId)
        {
            Game.HintsManager.RevealHint(challengeId, 0);
            Game.DataKeeper.Save();
            HintCard hintCard = GetHintCard(0);
            if (hintCard != null)
            {
                hintCard.Reveal();
            }
        }

        /// <summary>
        /// Marks the card's HintIndex revealed and saves at once, then reveals the card. Only a
        /// normal reveal raises the next cost, for example from 2 to 3; a gold reveal leaves it
        /// unchanged.
        /// </summary>
        private void ProceedHintReveal(int hintIndex)
        {
            HintCard hintCard = GetHintCard(hintIndex);
            if (hintCard != null)
            {
                Game.HintsManager.RevealHint(_box.AssignedChallengeId, hintCard.HintIndex);
                Game.DataKeeper.Save();
                hintCard.Reveal();
                if (hintCard.HintType == HintType.Normal)
                {
                    ++_currentHintCost;
                }
            }
        }

        /// <summary>
        /// Called by the screenshot monitor, which listens only between OnEnable and OnDisable.
        /// </summary>
        private void OnScreenshotTaken()
        {
            DialogSystem.ShowGenericDialog(DialogConfigurations.HintSpoilerDialog, dimAmount: 0f, closeOnClickOutside: true);
        }

        /// <summary>
        /// Deletes the capture so the next opening cannot load a stale file. The texture is destroyed
        /// and the object hidden only after the closing tween completes.
        /// </summary>
        private void OnCloseBtnClick()
        {
            // Input is blocked for the closing tween and released in its completion callback.
            InputBlock.Instance.Activate(true);

            OnClose.SafeInvoke();
            
            IsActive = false;

            // Stops polling so no texture is loaded while the screen shrinks.
            if (_screenshotLoadingRoutine != null)
            {
                StopCoroutine(_screenshotLoadingRoutine);
                _screenshotLoadingRoutine = null;
            }
            
            
            // remove loaded screenshot
            string screenshotPath = Path.Combine(Application.persistentDataPath, ScreenshotName);
            if (File.Exists(screenshotPath))
            {
                File.Delete(screenshotPath);
            }
            
            // Shrinks the mask back to its nearly zero size; deactivating the object at the end
            // triggers OnDisable.
            _mask.rectTransform.DOSizeDelta(InitialMaskSize, _transitionDuration).OnComplete(() =>
            {
                Destroy(_levelScreenshot.texture);
                _levelScreenshot.texture = null;
                InputBlock.Instance.Activate(false);
                gameObject.SetActive(false);
            });
        }

        /// <summary>
        /// Ends screenshot listening for this opening. _box is null until Init has run, and then
        /// the overboard check is skipped. The overboard dialog needs all four of the challenge's
        /// hints revealed and the bonus flag unset. That flag is one PlayerPrefs key shared by
        /// every challenge.
        /// </summary>
        private void OnDisable()
        {
            if (_screenshotMonitor != null)
            {
                _screenshotMonitor.StopListening();
                _screenshotMonitor.Dispose();
            }


            if (_box != null && Game.HintsManager.IsAllHintsForChallengeRevealed(_box.AssignedChallengeId) && !OverboardBonusResultKeeper.OverboardBonusReceived())
            {
                // The flag is set only when the player claims, so a dialog closed without its button
                // is offered again on a later close.
                GenericDialogConfiguration wentOverboardDialog = DialogConfigurations.WentOverboardDialog;
                GenericDialog dialog = DialogSystem.ShowGenericDialog(wentOverboardDialog, dimAmount: 0f, closeOnClickOutside: true);
                wentOverboardDialog.Buttons[0].Action = () =>
                {
                    OverboardBonusResultKeeper.SetOverboardBonusReceived(true);
                    Game.DataKeeper.Data.Credits.Count += _overboardBonus;
                    Game.DataKeeper.Save();
                    dialog.Hide();
                };
            }
        }
        
        /// <summary>
        /// The share button stays disabled from the details dialog's OK until OnScreenshotShared
        /// runs, which prevents overlapping shares.
        /// </summary>
        private void OnShareBtnClick()
        {
            // The click is dispatched before the file check, so failed attempts are recorded too.
            EventSystem.Dispatch(new ShareScreenshotClicked(_box.AssignedChallengeId));

            string screenshotPath = Path.Combine(Application.persistentDataPath, ScreenshotName);
            // With no capture on disk, because it was never written or was already deleted by
            // closing, the error dialog is shown and nothing is shared.
            if (!File.Exists(screenshotPath))
            {
                GenericDialogConfiguration configuration = DialogConfigurations.ShareErrorDialog;
                GenericDialog dialog = DialogSystem.ShowGenericDialog(configuration, dimAmount: 0f, closeOnClickOutside: true);
                configuration.Buttons[0].Action = dialog.Hide; // OK button
                return;
            }

            GenericDialogConfiguration detailsDialog = DialogConfigurations.ShareScreenShotDetailsDialog;
            DialogSystem.ShowGenericDialog(detailsDialog, dimAmount: 0f, closeOnClickOutside: true);
            detailsDialog.Buttons[0].Action = () =>
            {
                // Disabled only while the share runs, so a tap beside the dialog leaves it usable.
                _shareButton.interactable = false;
                FacebookConnector.ShareScreenshot(screenshotPath, DialogConfigurations.ShareText, OnScreenshotShared);
            }; // OK button
            
            detailsDialog.Buttons[1].Action = () =>
            {
                _shareButton.interactable = true;
            }; // Cancel button
        }

        /// <summary>
        /// Callback from FacebookConnector.ShareScreenshot. The button is re-enabled for both
        /// outcomes, and a failed share shows no dialog. The first success offers _shareBonus,
        /// which is granted and persisted only when the claim button is pressed; later successes
        /// only show a thanks dialog.
        /// </summary>
        private void OnScreenshotShared(bool success)
        {
            _shareButton.interactable = true;
            if (!success)
            {
                return;
            }

            if (!HintScreenShareReward.RewardReceived())
            {
                GenericDialogConfiguration resultDialog = DialogConfigurations.ShareRewardDialog;
                GenericDialog dialog = DialogSystem.ShowGenericDialog(resultDialog, dimAmount: 0f, closeOnClickOutside: true);
                resultDialog.Buttons[0].Action = () =>
                {
                    HintScreenShareReward.SetRewardReceived(true);
                    Game.DataKeeper.Data.Credits.Count += _shareBonus;
                    Game.DataKeeper.Save();
                    _shareButtonCoinImage.gameObject.SetActive(false);
                    dialog.Hide();
                };
            }
            else
            {
                GenericDialogConfiguration resultDialog = DialogConfigurations.CreateThanksForSharingNoRewardDialog();
                DialogSystem.ShowGenericDialog(resultDialog, dimAmount: 0f, closeOnClickOutside: true);
            }
        }

        private void ScreenshotSharePostProcess()
        {
        }

        /// <summary>
        /// A count of zero or below shows the out-of-credits text; a positive count is formatted
        /// into the localized template.
        /// </summary>
        private void OnCreditsCountChanged()
        {
            int creditsCount = Game.DataKeeper.Data.Credits.Count;
            if (creditsCount > 0)
            {
                _credits.text = string.Format(LocalizationManager.Instance.GetString("HintScreen.CreditsAmount"), Game.DataKeeper.Data.Credits.Count);
            }
            else
            {
                _credits.text = LocalizationManager.Instance.GetString("HintScreen.OutOffCredits");
            }
        }

        /// <summary>
        /// Returns null, with an error log, for an index outside _hintCards; every caller checks
        /// for null before using the card.
        /// </summary>
        private HintCard GetHintCard(int index)
        {
            if (index < 0 || index >= _hintCards.Length)
            {
                Debug.LogError("Something went wrong: hint index is out of range!");
                return null;
            }
            
            return _hintCards[index];
        }

        /// <summary>
        /// Stores whether the share reward was claimed as PlayerPrefs int 1. A missing key defaults
        /// to 0, which means not claimed. Setting the flag saves PlayerPrefs at once, so it
        /// survives an abrupt exit.
        /// </summary>
        private static class HintScreenShareReward
        {
            private const string ShareRewardKey = "_SHRRWRD";
            
            public static bool RewardReceived()
            {
                return PlayerPrefs.GetInt(ShareRewardKey, 0) == 1;
            }

            public static void SetRewardReceived(bool received)
            {
                PlayerPrefs.SetInt(ShareRewardKey, received ? 1 : 0);
                PlayerPrefs.Save();
            }
        }

        /// <summary>
        /// Same scheme as HintScreenShareReward under its own key, for the all-hints-revealed
        /// bonus.
        /// </summary>
        private static class OverboardBonusResultKeeper
        {
            private const string OverboardBonusKey = "_OVRBRDBNS";

            public static bool OverboardBonusReceived()
            {
                return PlayerPrefs.GetInt(OverboardBonusKey, 0) == 1;
            }

            public static void SetOverboardBonusReceived(bool received)
            {
                PlayerPrefs.SetInt(OverboardBonusKey, received ? 1 : 0);
                PlayerPrefs.Save();
            }
        }
    }
}
