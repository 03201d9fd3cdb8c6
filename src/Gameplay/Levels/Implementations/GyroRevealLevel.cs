/*
 * Runs two stages. First the player sets the screen brightness close to a random target, shown by
 * two indicators sliding along a bar. Once it matches while the application is in focus, the bar
 * fades and two shapes appear, and the player tilts the device to roll the floating shape to the
 * centre. Update handles the brightness stage and FixedUpdate the rolling; a short coroutine
 * finishes the challenge once the shape arrives.
 */
using System.Collections;
using com.fenvito.blackbox.Core;
using com.fenvito.blackbox.Framework.Utils;
using com.fenvito.blackbox.PlatformToolkit;
using com.fenvito.blackbox.Utils;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace com.fenvito.blackbox.Gameplay.Levels.Implementations
{
    public class GyroRevealLevel : LevelBase
    {
        /// <summary>
        /// Slides an indicator image horizontally across its parent's width to show a 0..1 value.
        /// </summary>
        private class BrightnessIndicator
        {
            private const float SidesOffset = 0.05f;

            private readonly Image _image;

            private Vector2 _containerSize;
            private float _currentValue = -1;

            public BrightnessIndicator(Image indicatorImage)
            {
                _image = indicatorImage;
                _containerSize = _image.rectTransform.parent.GetComponent<RectTransform>().rect.size;
            }

            public void Set(float value)
            {
                if (_currentValue == value)
                {
                    return;
                }

                // The first Set, while _currentValue is still -1, places the indicator instantly;
                // later changes tween over 0.25 s. Equal values are skipped, so a tween is not
                // restarted every frame.
                float duration = _currentValue >= 0 ? 0.25f : 0;
                // Maps 0..1 onto 90% of the parent width around its centre. A width of 1000 and a
                // value of 0.8 give x = 270.
                float finalPosition = (value - 0.5f) * _containerSize.x * 0.9f;

                _image.transform.DOLocalMoveX(finalPosition, duration);

                _currentValue = value;
            }
        }

        private const float BrightnessMatchThreshold = 0.1f;
        private const float BrightnessLowerLimit = 0.4f;

        private ISettingsMonitor _settingsMonitor;

        private VectorAverager _accelerationAverager;
        private BrightnessIndicator _currentBrightnessIndicator;
        private BrightnessIndicator _targetBrightnessIndicator;
        private Vector2 _canvasSize;

        private bool _challengeCompleted;
        private bool _finishReached;

        private float _targetBrightness;
        private float _currentBrightness;
        private bool _matchingBrightness = true;

        public CanvasGroup BrightnessGroup;
        public Image CurrentBrightnessIndicator;
        public Image TargetBrightnessIndicator;

        public Image Background;
        public Image StaticShape;

        public Rigidbody2D FloatingShape;

        public float RollingSpeed = 1f;
        public Color HighlightColor;

        protected override void Awake()
        {
            base.Awake();

            _settingsMonitor = PlatformTools.Create<ISettingsMonitor>();
            _accelerationAverager = new VectorAverager(0.3f);
            _canvasSize = GetComponentInParent<CanvasScaleReplicator>().ReferenceCanvas.GetComponent<RectTransform>().sizeDelta;

            InitBrightnessValues();

            StaticShape.gameObject.SetActive(false);
            FloatingShape.gameObject.SetActive(false);

            _currentBrightnessIndicator = new BrightnessIndicator(CurrentBrightnessIndicator);
            _targetBrightnessIndicator = new BrightnessIndicator(TargetBrightnessIndicator);

            _targetBrightnessIndicator.Set(_targetBrightness);

            AddChallengeProcessor(() => _challengeCompleted);
        }

        protected override void Update()
        {
            base.Update();

            _accelerationAverager.AddSample(Input.acceleration.normalized);

            if (_matchingBrightness)
            {
                _currentBrightness = _settingsMonitor.GetScreenBrightness();

                // A match needs the brightness within 0.1 of the target and the application in
                // focus. The current value then snaps to the target, so both indicators line up as
                // the bar fades.
                if (Mathf.Abs(_targetBrightness - _currentBrightness) < BrightnessMatchThreshold && MonoSingleton<GameApplication>.Instance.InFocus)
                {
                    _matchingBrightness = false;
                    _currentBrightness = _targetBrightness;

                    Background.DOColor(HighlightColor, 0.5f);
                    BrightnessGroup.DOFade(0, 0.5f);

                    StaticShape.gameObject.SetActive(true);
                    FloatingShape.gameObject.SetActive(true);
                }

                _currentBrightnessIndicator.Set(_currentBrightness);
            }
        }

        private void FixedUpdate()
        {
            if (!_matchingBrightness && !_finishReached)
            {
                // The shape is done when it is within 2% of the reference canvas width from its
                // parent's origin, for example 21.6 units on a canvas 1080 wide. Until then, its
                // velocity is set every physics step from the raw x,y acceleration times
                // RollingSpeed and the fixed time step.
                float distanceToCenter = Vector2.Distance(FloatingShape.transform.localPosition, Vector2.zero);
                float maxError = _canvasSize.x * 0.02f;

                if (distanceToCenter > maxError)
                {
                    FloatingShape.velocity = new Vector2(Input.acceleration.x, Input.acceleration.y) * RollingSpeed *
                                             Time.fixedDeltaTime;
                }
                else
                {
                    // Setting _finishReached stops further steps, so FinishChallenge starts only
                    // once.
                    _finishReached = true;
                    FloatingShape.velocity = Vector2.zero;
                    StartCoroutine(FinishChallenge());
                }
            }
        }

        /// <summary>
        /// Tweens the shape exactly to the centre over 1 s and completes the challenge after that
        /// same second.
        /// </summary>
        private IEnumerator FinishChallenge()
        {
            FloatingShape.transform.DOLocalMove(Vector2.zero, 1f);
            
            yield return new WaitForSeconds(1);

            _challengeCompleted = true;
        }

        /// <summary>
        /// Picks a target at least 0.2 away, on the side with more room above 0.4. Brightness 0.5
        /// gives 0.7..1; brightness 0.85 gives 0.4..0.65. For brightness in 0..1, the upper branch
        /// runs only below 0.7 and the lower branch only from 0.7 up, so neither range is ever
        /// empty.
        /// </summary>
        private void InitBrightnessValues()
        {
            float brightness = _settingsMonitor.GetScreenBrightness();

            if (brightness < BrightnessLowerLimit || 1 - brightness > brightness - BrightnessLowerLimit)
            {
                _targetBrightness = Random.Range(brightness + 0.2f, 1);
            }
            else
            {
                _targetBrightness = Random.Range(BrightnessLowerLimit, brightness - 0.2f);
            }
        }
    }
}
