/*
 * Spins a windmill at a rate that grows with a smoothed sound meter amplitude. The level's one
 * challenge completes once that amplitude stays at or above 5 for 2.5 seconds in a row. The meter
 * starts listening in Awake and is stopped and disposed in OnDestroy. After completion, sampling
 * stops and the windmill spins at five times the base rate.
 */
using com.fenvito.blackbox.PlatformToolkit;
using com.fenvito.blackbox.Utils;

namespace com.fenvito.blackbox.Gameplay.Levels.Implementations
{
    using UnityEngine;

    public class ToyWindmillLevel : LevelBase
    {
        private const float CalibrationTime = 2.5f;
        private const float UpperAmplitudeThreshold = 5f;

        private ISoundMeter _soundMeter;
        private Averager<float> _amplitudeAverager;
        private float _timeAboveThreshold;
        private bool _calibrationFinished;
        private bool _challengeCompleted;

        public RectTransform Windmill;
        public RectTransform Center;
        public float RotationAngle;



        protected override void Awake()
        {
            base.Awake();

            _soundMeter = PlatformTools.Create<ISoundMeter>();
            _soundMeter.StartListening();

            // Overrides any inspector value, so the base speed is always 15 degrees per second.
            RotationAngle = 15f;
            _amplitudeAverager = new FloatAverager(0.1f);

            AddChallengeProcessor(() => _challengeCompleted);
        }

        protected override void Update()
        {
            base.Update();

            float dA = RotationAngle*Time.deltaTime;

            if (_challengeCompleted)
            {
                Windmill.RotateAround(Center.position, Vector3.back, dA * 5f);
                return;
            }

            _amplitudeAverager.AddSample(_soundMeter.GetAmplitude());

            if (_amplitudeAverager.Value >= UpperAmplitudeThreshold)
            {
                _timeAboveThreshold += Time.deltaTime;

                if (_timeAboveThreshold >= CalibrationTime)
                {
                    _challengeCompleted = true;
                }
            }
            else
            {
                // Any frame below the threshold restarts the 2.5 second streak.
                _timeAboveThreshold = 0f;
            }

            // At amplitude 5 the speed is 15*(1+10), or 165 degrees per second.
            Windmill.RotateAround(Center.position, Vector3.back, dA * (1f+_amplitudeAverager.Value*2f));
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            _soundMeter.StopListening();
            _soundMeter.Dispose();
        }
    }
}
