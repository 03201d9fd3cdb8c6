/*
 * Completes once the device has been held level long enough. Each frame, the averaged, normalized
 * acceleration gives a weighted tilt angle. While that angle stays near zero and both the capture
 * camera and the hint screen are inactive, a timer runs and the Heat overlay fades out. Any
 * interruption resets the timer and returns Heat to a slow pulse. Handlers registered in Awake and
 * removed in OnDestroy track whether the hint screen is open.
 */
using com.fenvito.blackbox.Core;
using com.fenvito.blackbox.Framework.Utils;
using com.fenvito.blackbox.PlatformToolkit;
using com.fenvito.blackbox.Utils;
using UnityEngine;

namespace com.fenvito.blackbox.Gameplay.Levels.Implementations
{
    public class DontTouch10SecLevel : LevelBase
    {
        /// <summary>
        /// Total seconds the level must be held. For the first WaitBeforeActionTime of them, Heat
        /// stays fully visible.
        /// </summary>
        private const float RequiredTime = 13f;
        private const float WaitBeforeActionTime = 3f;

        private const float MaxAlpha = 1f;
        private const float AnimateFromAlpha = 0.7f;
        private const float HeatAnimateSpeed = 0.3f;

        private VectorAverager _accelerationAverager;
        private Vector3 _previousAcceleration;
        private Vector2 _defaultRotationDirection = Vector3.down;

        private bool _challengeCompleted;
        private float _elapsedTime;
        private float hideSpeed;

        public CanvasGroup Heat;

        private bool isHintScreenOpen;
        private float _fillrate = float.MaxValue;
        private bool isReadyToFloat = true;

        protected override void Awake()
        {
            base.Awake();

            _accelerationAverager = new VectorAverager(HeatAnimateSpeed);
            _previousAcceleration = Vector3.zero;
            Heat.alpha = MaxAlpha;
            // Fade rate after the wait: alpha = 1 - (elapsed - 3) * 0.1, which reaches 0 exactly
            // at 13 s, when RequiredTime runs out.
            hideSpeed = 0.1f;

            MonoSingleton<GameApplication>.Instance.HintScreen.OnOpen += OnHintScreenOpen;
            MonoSingleton<GameApplication>.Instance.HintScreen.OnClose += OnHintScreenClose;

            AddChallengeProcessor(() => _challengeCompleted);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            // At quit the application goes too, and the singleton answers null.
            var application = MonoSingleton<GameApplication>.Instance;
            if (application != null)
            {
                application.HintScreen.OnOpen -= OnHintScreenOpen;
                application.HintScreen.OnClose -= OnHintScreenClose;
            }
        }

        private void OnHintScreenOpen()
        {
            isHintScreenOpen = true;
        }

        private void OnHintScreenClose()
        {
            isHintScreenOpen = false;
        }

        protected override void Update()
        {
            base.Update();

            // Once completed, the level stops sampling and Heat stays at 0.
            if (_challengeCompleted)
            {
                return;
            }

            _accelerationAverager.AddSample(Input.acceleration.normalized);

            // Clamped to -1..1, and the even power below makes its sign irrelevant. For example, z
            // 0.5 gives a weight of about 0.999 and z 0.9 a weight of about 0.65.
            float zAxis = Mathf.Clamp(-_accelerationAverager.Value.z, -1f, 1f);
            Vector2 direction = _accelerationAverager.Value;
            
            // With z raised to the 10th power the weight stays near 1 until the device is almost
            // flat, then drops toward 0; flat orientations give a small angle and count as level.
            float weight = 1 - Mathf.Pow(zAxis, 10f);
            // The angle between the averaged x,y direction and straight down, signed by the side x
            // lies on, then scaled by the weight.
            float tiltAngle = Vector3.Angle(direction, _defaultRotationDirection) * Mathf.Sign(direction.x) * weight;

            // Counting needs the tilt to match 0 within the HeatAnimateSpeed margin, the capture
            // camera inactive and the hint screen closed. If any of these fails for a single
            // frame, the timer restarts from zero.
            if (_fillrate > 0.997f && tiltAngle.Approximately(0, HeatAnimateSpeed) && !MonoSingleton<GameApplication>.Instance.LevelLoader.LevelCaptureCamera.isActive() && !isHintScreenOpen)
            {
                if (_elapsedTime >= RequiredTime)
                {
                    _challengeCompleted = true;
                    Heat.alpha = 0;
                }
                else
                {
                    _elapsedTime += Time.deltaTime;

                    if (_elapsedTime > WaitBeforeActionTime)
                    {
                        Heat.alpha = MaxAlpha - (_elapsedTime - WaitBeforeActionTime) * hideSpeed;
                    }
                }
                
                // Clearing isReadyToFloat makes a later interruption raise Heat back to full
                // before the pulse resumes.
                isReadyToFloat = false;
            }
            else
            {
                _elapsedTime = 0f;
                processHeatAnimation();
            }
        }

        /// <summary>
        /// Pulses Heat between 0.7 and 1 at 0.3 per second, so each leg takes one second. If a fade
        /// was interrupted at 0.4, Heat first climbs for two seconds back to 1.
        /// </summary>
        private void processHeatAnimation()
        {
            if (!isReadyToFloat)
            {
                Heat.alpha += HeatAnimateSpeed * Time.deltaTime;
                if (Heat.alpha >= MaxAlpha)
                {
                    isReadyToFloat = true;
                }
            }
            else
            {
                Heat.alpha -= HeatAnimateSpeed * Time.deltaTime;
                if (Heat.alpha <= AnimateFromAlpha)
                {
                    isReadyToFloat = false;
                }
            }
        }

        private static bool Approximately(Vector3 current, Vector3 previous)
        {
            return current.x.Approximately(previous.x, 0.01f) &&
                   current.y.Approximately(previous.y, 0.01f) &&
                   current.z.Approximately(previous.z, 0.01f);
        }
    }
}
