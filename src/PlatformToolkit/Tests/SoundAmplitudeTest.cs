/*
 * Wraps an AndroidSoundMeter and keeps a running current, minimum, maximum and mean amplitude over
 * every call to Sample. Begin must come first because it creates the meter that Sample and End
 * use.
 */
using com.fenvito.blackbox.PlatformToolkit.Android;
using UnityEngine;

namespace com.fenvito.blackbox.PlatformToolkit.Tests
{
    public class SoundAmplitudeTest
    {
        private AndroidSoundMeter _soundMeter;
        private float _currentAmplitude;
        private float _averageAmplitude;
        /// <summary>
        /// Minimum starts at the largest float and maximum at the most negative float, so the first
        /// sample sets both.
        /// </summary>
        private float _minAmplitude = float.MaxValue;
        private float _maxAmplitude = float.MinValue;
        private float _allSampledAmplitude;
        private int _numberOfSamples;

        public void Begin()
        {
            _soundMeter = new AndroidSoundMeter();
            _soundMeter.StartListening();
        }

        public string Sample()
        {
            _currentAmplitude = _soundMeter.GetAmplitude();
            _minAmplitude = Mathf.Min(_minAmplitude, _currentAmplitude);
            _maxAmplitude = Mathf.Max(_maxAmplitude, _currentAmplitude);
            _allSampledAmplitude += _currentAmplitude;
            _numberOfSamples++;

            // The mean covers all samples since Begin: samples 0.2 and 0.4 give a sum of 0.6 over
            // 2, so 0.3.
            _averageAmplitude = _allSampledAmplitude / _numberOfSamples;

            // Only the current value is fixed to five decimals; min, max and average use default
            // float formatting.
            return string.Format("-Sound Amplitude-\nCurrent: {0:F5}\nMin: {1}\nMax: {2}\nAverage: {3}",
                new object[] { _currentAmplitude, _minAmplitude, _maxAmplitude, _averageAmplitude });
        }

        public void End()
        {
            _soundMeter.StopListening();
        }
    }
}
