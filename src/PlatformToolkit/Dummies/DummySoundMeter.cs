/*
 * Returns the Amplitude set in the inspector; start and stop calls have no effect.
 */
using UnityEngine;

namespace com.fenvito.blackbox.PlatformToolkit.Dummies
{
    public class DummySoundMeter : DummyPlatformTool, ISoundMeter
    {
        /// <summary>
        /// The range applies only in the inspector; code may assign any value.
        /// </summary>
        [Range(0.004f, 12500.0f)]
        public float Amplitude;

        public void StartListening()
        {
        }

        public void StopListening()
        {
        }

        public float GetAmplitude()
        {
            return Amplitude;
        }
    }
}
