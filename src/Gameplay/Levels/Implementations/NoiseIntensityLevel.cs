/*
 * Three microphone challenges: sustained silence, a moderate level and a loud level. Awake starts
 * the sound meter, registers the processors, plays a one-second opening animation and sets the
 * initial particle emission. Update feeds each amplitude reading into a smoothing averager, tracks
 * how long the average stays under the silence threshold and scales particle emission with the
 * average. After CalibrationTime has passed, Update marks calibration finished. All three
 * processors require calibration to be finished, so early readings cannot complete anything.
 */
using com.fenvito.blackbox.Framework.Extensions;
using com.fenvito.blackbox.Framework.Utils;
using com.fenvito.blackbox.PlatformToolkit;
using com.fenvito.blackbox.Utils;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace com.fenvito.blackbox.Gameplay.Levels.Implementations
{
    public class NoiseIntensityLevel : LevelBase
    {
        private const float CalibrationTime = 1.0f;
        /// <summary>
        /// Silence must last more than this many seconds without a break.
        /// </summary>
        private const float SilenceDetectionTime = 5.0f;
        private const float LowerAmplitudeThreshold = 0.02f;
        private const float UpperAmplitudeThreshold = 8.0f;

        private ISoundMeter _soundMeter;

        private Averager<float> _amplitudeAverager;
        private float _timeSinceLevelStart;
        private bool _calibrationFinished;
        private float _silenceDuration;

        public Image OpeningImage;
        public ParticleSystem VerticalParticles;
        public ParticleSystem HorizontalParticles;

        public AnimationCurve ParticlesEmissionCurve;

        protected override void Awake()
        {
            base.Awake();

            _soundMeter = PlatformTools.Create<ISoundMeter>();
            _soundMeter.StartListening();

            _amplitudeAverager = new FloatAverager(0.1f);

            AddChallengeProcessor(() => _calibrationFinished && _silenceDuration > SilenceDetectionTime);
            // The moderate challenge uses the 2..5 band checked by MathEx.InRange; the loud
            // challenge needs an average strictly above 8.
            AddChallengeProcessor(() => _calibrationFinished && MathEx.InRange(_amplitudeAverager.Value, 2.0f, 5.0f));
            AddChallengeProcessor(() => _calibrationFinished && _amplitudeAverager.Value > UpperAmplitudeThreshold);

            OpeningImage.rectTransform.DOSizeDelta(Vector2.one * 2500.0f, CalibrationTime);
            OpeningImage.DOColor(OpeningImage.color.WithAlpha(0.0f), CalibrationTime);

            // Hides the opening image once its size and fade tweens have had CalibrationTime to
            // run.
            this.WaitForSeconds(CalibrationTime, () => {
                OpeningImage.gameObject.SetActive(false);
            });

            ModifyParticlesEmission();
        }

        protected override void Update()
        {
            base.Update();

            _amplitudeAverager.AddSample(_soundMeter.GetAmplitude());

            if (_amplitudeAverager.Value < LowerAmplitudeThreshold)
            {
                _silenceDuration += Time.deltaTime;
            }
            else
            {
                // Any frame whose average is at or above 0.02 resets the silence timer to zero.
                _silenceDuration = 0;
            }

            ModifyParticlesEmission();

            if (!_calibrationFinished)
            {
                // Calibration is counted with deltaTime here, separately from the timer in Awake
                // that hides the image.
                _timeSinceLevelStart += Time.deltaTime;
                if (_timeSinceLevelStart > CalibrationTime)
                {
                    _calibrationFinished = true;
                }
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            _soundMeter.StopListening();
            _soundMeter.Dispose();
        }

        private void ModifyParticlesEmission()
        {
            float amplitude = _amplitudeAverager.Value;
            // For example, an amplitude of 4 gives 0.5, and 0.02 or less gives 0. Values above 8
            // pass a number greater than 1 to the curve.
            float normalizedAmplitude = amplitude <= LowerAmplitudeThreshold ? 0.0f : amplitude / UpperAmplitudeThreshold;
            float emissionRate = ParticlesEmissionCurve.Evaluate(normalizedAmplitude) * 100.0f;
            // The emission module is a struct view onto the particle system, so setting
            // rateOverTimeMultiplier through the local copy changes the system itself.
            var emission = VerticalParticles.emission;
            emission.rateOverTimeMultiplier = emissionRate;
            emission = HorizontalParticles.emission;
            emission.rateOverTimeMultiplier = emissionRate;
        }
    }
}
