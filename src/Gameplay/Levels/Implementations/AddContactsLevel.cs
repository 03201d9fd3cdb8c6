/*
 * Level with two challenges tied to the phone's contacts, checked on each resume from pause. The
 * first completes once the contacts monitor reports one specific contact. The second completes
 * once another contact has been seen and later reported missing. Completion reaches LevelBase
 * through two challenge processors. The visible challenge switches from the first canvas to the
 * second, with an animation if the first challenge is finished during this session.
 */
using System.Collections;
using com.fenvito.blackbox.Gameplay.Boxes;
using com.fenvito.blackbox.PlatformToolkit;
using DG.Tweening;
using UnityEngine;

namespace com.fenvito.blackbox.Gameplay.Levels.Implementations
{
    public class AddContactsLevel : LevelBase
    {
        public RectTransform PlusSign;
        public RectTransform[] Letters;
        public Box FirstChallengeBox;
        public CanvasGroup FirstChallengeCanvas;
        public CanvasGroup SecondChallengeCanvas;

        private IContactsMonitor _contactsMonitor;
        private bool _firstChallengeCompleted;
        private bool _lastChallengeCompleted;
        private bool _shouldAnimateChallengeChange;
        private bool _secondContactAdded;
        private bool _secondContactRemoved;

        /// <summary>
        /// Only the first challenge's saved state is read. If it is already complete, the second
        /// challenge's look is applied at once; otherwise the switch is animated later.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();

            _contactsMonitor = PlatformTools.Create<IContactsMonitor>();

            var firstChallengeData = Game.DataKeeper.Data.GetChallengeData(FirstChallengeBox.AssignedChallengeId);
            _firstChallengeCompleted = firstChallengeData.Complete;
            if (_firstChallengeCompleted)
            {
                initSecondChallengeOnAwake();
            }
            else
            {
                _shouldAnimateChallengeChange = true;
            }

            AddChallengeProcessor(() => _firstChallengeCompleted);
            AddChallengeProcessor(() => _lastChallengeCompleted);
        }

        private void initSecondChallengeOnAwake()
        {
            PlusSign.gameObject.SetActive(false);

            // A scale of -1 on both X and Y mirrors each letter both ways, the same end state that
            // AnimatePhoneNumberChange reaches by tweening.
            foreach (var letter in Letters)
            {
                // The Z scale is set from the Y value.
                letter.transform.localScale = new Vector3(-1, -1, letter.transform.localScale.y);
            }
        }

        /// <summary>
        /// After loading, only the canvas for the current challenge stays visible.
        /// </summary>
        public override void OnLoadingFinished()
        {
            base.OnLoadingFinished();

            if (_firstChallengeCompleted)
            {
                FirstChallengeCanvas.alpha = 0;
                FirstChallengeCanvas.gameObject.SetActive(false);
            }
            else
            {
                SecondChallengeCanvas.alpha = 0;
                SecondChallengeCanvas.gameObject.SetActive(false);
            }
        }

        public override void OnUnloadingStarted()
        {
            base.OnUnloadingStarted();

            FirstChallengeCanvas.alpha = 1;
            FirstChallengeCanvas.gameObject.SetActive(true);

            SecondChallengeCanvas.alpha = 1;
            SecondChallengeCanvas.gameObject.SetActive(true);
        }

        /// <summary>
        /// All flags are sticky once set. Example: a resume that sees the second contact sets
        /// _secondContactAdded, and a later resume without it sets _secondContactRemoved. If the
        /// first challenge is done, the last one then completes. Removing that contact before it
        /// was ever seen counts for nothing.
        /// </summary>
        protected void OnApplicationPause(bool paused)
        {
            if (paused)
            {
                return;
            }

            _firstChallengeCompleted = _firstChallengeCompleted || _contactsMonitor.HasContact("Orbita", "120398129386");
            // The flag is cleared first, so the switch animation starts at most once.
            if (_firstChallengeCompleted && _shouldAnimateChallengeChange)
            {
                _shouldAnimateChallengeChange = false;
                StartCoroutine(AnimateChallengeChange());
            }

            bool currentSecondContactAdded = _contactsMonitor.HasContact("Orbita", "120368126389");
            _secondContactAdded = _secondContactAdded || currentSecondContactAdded;
            _secondContactRemoved = _secondContactRemoved || (_secondContactAdded && !currentSecondContactAdded);

            _lastChallengeCompleted = _firstChallengeCompleted && _secondContactRemoved;
        }

        private IEnumerator AnimateChallengeChange()
        {
            // One WaitForSeconds is reused for each two-second pause. The steps are: wait, fade
            // the first canvas out over a second and deactivate its box, wait again, then show and
            // fade in the second canvas while the number flips.
            WaitForSeconds waiter = new WaitForSeconds(2);

            yield return waiter;

            float duration = 1f;
            FirstChallengeCanvas.DOFade(0, duration).OnComplete(() =>
            {
                FirstChallengeBox.gameObject.SetActive(false);
            });

            yield return waiter;

            // The canvas, inactive since loading, is shown before it fades in.
            SecondChallengeCanvas.gameObject.SetActive(true);
            SecondChallengeCanvas.DOFade(1, duration);

            AnimatePhoneNumberChange(duration);

            yield return waiter;
        }

        private void AnimatePhoneNumberChange(float duration = 0)
        {
            Sequence sequence = DOTween.Sequence();
            sequence.Join(PlusSign.DORotate(Vector3.zero, duration));
            // Each letter collapses to zero height in the first half, snaps X to -1, then opens to
            // Y -1 in the second half, so it appears to flip. All letters run in parallel with the
            // plus sign's rotation to zero.
            float halfDuration = duration / 2;
            foreach (RectTransform letter in Letters)
            {
                Sequence letterSequence = DOTween.Sequence();
                letterSequence.Append(letter.DOScaleY(0, halfDuration));
                letterSequence.Append(letter.DOScaleX(-1, 0));
                letterSequence.Join(letter.DOScaleY(-1, halfDuration));

                sequence.Join(letterSequence);
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            _contactsMonitor.Dispose();
        }
    }
}
