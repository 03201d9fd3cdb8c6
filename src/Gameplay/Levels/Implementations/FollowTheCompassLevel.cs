/*
 * Two compass graphics spin at 15° per second while the arrow turns with the device's magnetic
 * orientation, accumulated by a rotation tracker and smoothed. While the arrow tip stays near
 * either compass point, a second tracker accumulates the arrow's angle; moving away resets it. The
 * current challenge, 180 or 360, completes when that accumulation reaches its size, which starts a
 * coroutine that flips the challenge type and cross-fades the two challenge boxes. Which challenge
 * comes first depends on whether FirstChallengeBox's challenge is already saved as complete. The
 * level requires a magnetic field sensor.
 */
using System;
using System.Collections;
using com.fenvito.blackbox.Framework.Utils;
using com.fenvito.blackbox.PlatformToolkit;
using com.fenvito.blackbox.Utils;
using DG.Tweening;
using Facebook.Unity;
using UnityEngine;
using Object = System.Object;

namespace com.fenvito.blackbox.Gameplay.Levels.Implementations
{
    public class FollowTheCompassLevel : LevelBase
    {
        private enum ChallengeType
        {
            Challenge180,
            Challenge360
        }

        /// <summary>
        /// Degrees per second for both compasses. At this rate a compass takes 12 s to turn 180°
        /// and 24 s to turn 360°.
        /// </summary>
        private const float RotationAngle = 15f;

        private IEnvironmentMonitor _environmentMonitor;
        private FloatAverager _rotationAverager;
        private RotationTracker _rotationTracker;
        private RotationTracker _arrowRotationTracker;

        private bool _arrowIsShown;
        private Coroutine _arrowAnimationCoroutine;
        private Coroutine _challengeChangeCoroutine;

        private CanvasGroup _arrowCanvasGroup;
        private ChallengeType _currentChallengeType;

        private bool _levelLoaded;

        public RectTransform Center;

        public RectTransform Compass180;
        public RectTransform Compass360;

        public RectTransform Arrow;
        public RectTransform ArrowPoint;

        public RectTransform Compass180Point;
        public RectTransform Compass360Point;

        public UnityEngine.UI.Image ArrowImage;
        public Color ArrowDefaultColor;
        public Color ArrowActiveColor;

        public IngameBox FirstChallengeBox;
        public CanvasGroup ChallengeBox180;
        public CanvasGroup ChallengeBox360;

        public UnityEngine.UI.Text DebugText;

        protected override void Awake()
        {
            base.Awake();

            _environmentMonitor = PlatformTools.Create<IEnvironmentMonitor>();
            _rotationAverager = new FloatAverager(0.25f);
            _rotationTracker = new RotationTracker();
            _arrowRotationTracker = new RotationTracker();

            _arrowCanvasGroup = ArrowImage.GetComponent<CanvasGroup>();
            _arrowCanvasGroup.alpha = 0;

            var challengeData = Game.DataKeeper.Data.GetChallengeData(FirstChallengeBox.AssignedChallengeId);

            // If the first challenge is already saved as complete, the level starts on the 360
            // challenge.
            _currentChallengeType = challengeData.Complete ? ChallengeType.Challenge360 : ChallengeType.Challenge180;

            // Registered 180 first, then 360; each processor asks CheckChallengeCompletion about
            // its own type.
            AddChallengeProcessor(() => CheckChallengeCompletion(ChallengeType.Challenge180));
            AddChallengeProcessor(() => CheckChallengeCompletion(ChallengeType.Challenge360));
        }

        protected override bool IsSupportedByDevice()
        {
            return _environmentMonitor.IsSensorPresent(Sensor.MagneticField);
        }

        public override void OnLoadingFinished()
        {
            base.OnLoadingFinished();

            if (_currentChallengeType == ChallengeType.Challenge180)
            {
                ChallengeBox180.gameObject.SetActive(true);
                ChallengeBox360.alpha = 0;
                ChallengeBox360.gameObject.SetActive(false);
            }
            else
            {
                ChallengeBox360.gameObject.SetActive(true);
                ChallengeBox180.alpha = 0;
                ChallengeBox180.gameObject.SetActive(false);
            }

            _levelLoaded = true;
        }

        protected override void Update()
        {
            base.Update();

            // The compasses spin even before loading finishes; the sensor-driven part runs only
            // afterwards.
            Compass180.RotateAround(Center.position, Vector3.back, RotationAngle * Time.deltaTime);
            Compass360.RotateAround(Center.position, Vector3.back, RotationAngle * Time.deltaTime);

            if (!_levelLoaded)
            {
                return;
            }

            float xOrientation = _environmentMonitor.GetOrientation().y * Mathf.Rad2Deg;
            // The y orientation, in degrees, must be within the 10-degree margin of 0 for the
            // arrow to show. The flag makes ShowArrow run only when that state changes, not every
            // frame.
            if (xOrientation.Approximately(0, 10))
            {
                // show arrow animation
                if (!_arrowIsShown)
                {
                    _arrowIsShown = true;
                    ShowArrow(true);
                }
            }
            else
            {
                // hide arrow animation
                if (_arrowIsShown)
                {
                    _arrowIsShown = false;
                    ShowArrow(false);
                }
            }

            // The x orientation feeds the rotation tracker. Its accumulated value is smoothed by
            // the 0.25 averager and applied as a rotation about Vector3.back.
            float orientation = _environmentMonitor.GetOrientation().x * Mathf.Rad2Deg;
            _rotationTracker.AddSample(orientation);

            _rotationAverager.AddSample(_rotationTracker.AccumulatedRotation);

            var arrowRotation = Vector3.back * _rotationAverager.Value;

            Arrow.rotation = Quaternion.Euler(arrowRotation);

            float arrowAngle = Arrow.eulerAngles.z;

            // Within 0.25 world units of either compass point, the arrow's angle is sampled into
            // the arrow tracker. A single frame outside resets it, so the whole turn must be
            // followed without a break.
            if (Vector3.Distance(ArrowPoint.position, Compass180Point.position) < 0.25f ||
                Vector3.Distance(ArrowPoint.position, Compass360Point.position) < 0.25f)
            {
                _arrowRotationTracker.AddSample(arrowAngle);
                ArrowImage.color = ArrowActiveColor;
            }
            else
            {
                _arrowRotationTracker.Reset();
                ArrowImage.color = ArrowDefaultColor;
            }

            DebugText.text = $"Accumulated Rotation: {Mathf.Abs(_arrowRotationTracker.AccumulatedRotation)}, " +
                             $"Compass180: {Compass180.eulerAngles.z}, " +
                             $"Compass360: {Compass360.eulerAngles.z}, " +
                             $"Arrow: {arrowAngle}";
        }

        /// <summary>
        /// Stops any running fade before starting the new one, so a show and a hide never change
        /// alpha at the same time. Each fade steps alpha by 0.1 per frame, about ten frames for a
        /// full fade.
        /// </summary>
        private void ShowArrow(bool show)
        {
            if (_arrowAnimationCoroutine != null)
            {
                StopCoroutine(_arrowAnimationCoroutine);
            }

            _arrowAnimationCoroutine = StartCoroutine(show ? ShowArrow() : HideArrow());
        }

        private IEnumerator ShowArrow()
        {
            while (_arrowCanvasGroup.alpha < 1)
            {
                _arrowCanvasGroup.alpha += 0.1f;
                yield return null;
            }

            _arrowAnimationCoroutine = null;
        }

        private IEnumerator HideArrow()
        {
            while (_arrowCanvasGroup.alpha > 0)
            {
                _arrowCanvasGroup.alpha -= 0.1f;
                yield return null;
            }

            _arrowAnimationCoroutine = null;
        }

        /// <summary>
        /// Flips the challenge type at once, so the finished type's processor reads false from the
        /// next frame on. The switch then takes about six seconds: wait 2 s, fade the old box out
        /// over 0.5 s and deactivate it, wait 2 s, activate and fade in the new box, then wait 2 s
        /// more. Until the field is cleared at the end, CheckChallengeCompletion cannot start
        /// another switch.
        /// </summary>
        private IEnumerator SwitchChallenge()
        {
            WaitForSeconds waiter = new WaitForSeconds(2f);

            _currentChallengeType = _currentChallengeType == ChallengeType.Challenge180
                ? ChallengeType.Challenge360
                : ChallengeType.Challenge180;

            yield return waiter;

            if (_currentChallengeType == ChallengeType.Challenge180)
            {
                ChallengeBox360.DOFade(0f, 0.5f).OnComplete(() => { ChallengeBox360.gameObject.SetActive(false); });
                yield return waiter;
                ChallengeBox180.gameObject.SetActive(true);
                ChallengeBox180.DOFade(1, 0.5f);
            }
            else
            {
                ChallengeBox180.DOFade(0, 0.5f).OnComplete(() => { ChallengeBox180.gameObject.SetActive(false); });
                yield return waiter;
                ChallengeBox360.gameObject.SetActive(true);
                ChallengeBox360.DOFade(1, 0.5f);
            }

            yield return waiter;

            _challengeChangeCoroutine = null;
        }

        /// <summary>
        /// Returns true only on the frame it starts a switch. For example, on the 180 challenge
        /// with 190° accumulated, the 180 processor gets true and the switch begins. The type is
        /// now 360, so the 180 processor reads false afterwards and the 360 processor waits for
        /// 360°.
        /// </summary>
        private bool CheckChallengeCompletion(ChallengeType targetChallengeType)
        {
            var completed = false;
            if (_currentChallengeType == targetChallengeType &&
                ((targetChallengeType == ChallengeType.Challenge180 && Mathf.Abs(_arrowRotationTracker.AccumulatedRotation) >= 180) ||
                 (targetChallengeType == ChallengeType.Challenge360 && Mathf.Abs(_arrowRotationTracker.AccumulatedRotation) >= 360)))
            {
                completed = true;
            }

            if (completed && _challengeChangeCoroutine == null)
            {
                _challengeChangeCoroutine = StartCoroutine(SwitchChallenge());
                return true;
            }

            return false;
        }

        /// <summary>
        /// Stops a switch in progress and shows both challenge boxes at full alpha, whatever state
        /// the switch left them in.
        /// </summary>
        public override void OnUnloadingStarted()
        {
            base.OnUnloadingStarted();

            if (_challengeChangeCoroutine != null)
            {
                StopCoroutine(_challengeChangeCoroutine);
            }

            ChallengeBox180.gameObject.SetActive(true);
            ChallengeBox180.alpha = 1;

            ChallengeBox360.gameObject.SetActive(true);
            ChallengeBox360.alpha = 1;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            _environmentMonitor.Dispose();
        }
    }
}
