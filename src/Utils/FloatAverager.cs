/*
 * Averager<float> whose Recalculate sets Value to the arithmetic mean of the current Samples'
 * values. For example, samples 1, 2 and 6 give 3; with no samples, 0/0 in float division gives
 * NaN.
 */
using UnityEngine;

namespace com.fenvito.blackbox.Utils
{
    public class FloatAverager : Averager<float>
    {
        public FloatAverager(float samplingWindow) : base(samplingWindow) { }

        protected override void Recalculate()
        {
            float sum = 0;
            foreach (var sample in Samples)
            {
                sum += sample.Value;
            }

            Value = sum / Samples.Count;
        }
    }
}
