/*
 * A shake-count challenge: each frame the accelerometer reading is low-pass filtered, and a large
 * jump of the raw reading away from the filtered value counts as a shake. Each counted shake
 * lowers _delay, which is also the interval in seconds at which a coroutine steps an arrow 6
 * degrees around a center. The third shake completes the challenge. After a counted shake, further
 * shakes are ignored until the motion stays below the threshold for a whole pause of
 * _betweenShakesPauseTime.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using com.fenvito.blackbox.Core;
using com.fenvito.blackbox.PlatformToolkit;
using com.fenvito.blackbox.Utils;

namespace com.fenvito.blackbox.Gameplay.Levels.Implementations 
{
    public class ShakeThreeTimesLevel : LevelBase
    {
        public RectTransform Arrow;
        public RectTransform Center;
        /// <summary>
        /// Compared against a squared magnitude, so Awake squares it: 2.0 becomes 4.0.
        /// </summary>
        [SerializeField] float _shakeDetectionThreshold = 2.0f;
        [SerializeField] float _betweenShakesPauseTime = 1.0f;

        private const float Angle = 6f;
        private const float AccelerometerUpdateInterval = 1.0f / 60.0f;
        private const float LowPassKernelWidthInSeconds = 1.0f;

        private float _lowPassFilterFactor;
        private Vector3 _lowPassValue;
        private bool _challengeCompleted;
        private Coroutine _rotateCoroutine;

        private bool _isShaked;
        private bool _isShakeStateTrue;
        private bool _isShakePauseStart;

        private int _delay = 3;
        private int _lastDelayValue;

        protected override void Awake()
        {
            base.Awake();
            // Lerp weight per frame, 1/60, so the filtered value follows the raw reading slowly.
            _lowPassFilterFactor = AccelerometerUpdateInterval;
            _shakeDetectionThreshold *= _shakeDetectionThreshold;
            // Seeded with the current reading so the first frame does not see a large delta.
            _lowPassValue = Input.acceleration;
            _lastDelayValue = _delay;
            _isShaked = false;
            AddChallengeProcessor(()=> { return _challengeCompleted; } );
            // The starting angle follows the current second at 6° per second, like a clock's
            // second hand: 30 s gives 180°.
            int seconds = NtpDate.Instance.Date.Second;
            Arrow.RotateAround(Center.position, Vector3.back, Angle*seconds);
            _rotateCoroutine = StartCoroutine(RotateArrow(_delay));
        }

        protected override void Update() 
        {
            base.Update();
            if (_challengeCompleted)
            {
                return;
            }
            Vector3 acceleration = Input.acceleration;
            _lowPassValue = Vector3.Lerp(_lowPassValue, acceleration, _lowPassFilterFactor);

            // Squared distance from the filtered value; a raw jump of 2.1 on one axis gives 4.41,
            // which meets the default 4.0.
            float deltaAcceleration = (acceleration - _lowPassValue).sqrMagnitude;

            if (deltaAcceleration >= _shakeDetectionThreshold)
            {
                _isShakeStateTrue = true;
                
                // _isShaked blocks further counting until startShakePause clears it.
                if (!_isShaked)
                {
                    // _delay counts down 3→2→1→0; at 0 the challenge completes and _delay is set
                    // back to 1 so RotateArrow still gets a positive interval.
                    _delay--;
                    if( _delay == 0 )
                    {
                        _challengeCompleted = true;
                        _delay = 1;
                    }
                    if (_rotateCoroutine != null)
                    {
                        StopCoroutine(_rotateCoroutine);
                    }
                    // Restarts the arrow at the new interval: it ticks every 2 s after the first
                    // shake and every 1 s after the second.
                    _rotateCoroutine = StartCoroutine(RotateArrow(_delay));
                    _isShaked = true;
                    _isShakePauseStart = true;
                }
            }
            else
            {
                _isShakeStateTrue = false;

                // The first calm frame after a counted shake schedules the pause check, and only
                // once.
                if (_isShakePauseStart)
                {
                    Invoke("startShakePause", _betweenShakesPauseTime);
                    _isShakePauseStart = false;
                }
            }

        }

        private IEnumerator RotateArrow(float delay)
        {
            WaitForSeconds waiter = new WaitForSeconds(delay);
            while (true)
            {
                yield return waiter;
                Arrow.RotateAround(Center.position, Vector3.back, Angle);
            }
        }

        /// <summary>
        /// Reschedules itself while the latest frame still detected shaking, and clears _isShaked
        /// only once a check finds calm.
        /// </summary>
        private void startShakePause()
        {
            if (_isShakeStateTrue)
            {
                Invoke("startShakePause", _betweenShakesPauseTime);
            }
            else
            {
                _isShaked = false;
            }
        }
    }
}
