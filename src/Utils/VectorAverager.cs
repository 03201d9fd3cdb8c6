/*
 * Averager<Vector3> whose Recalculate sets Value to the component-wise mean of the current
 * Samples. For example, (0,0,0) and (2,4,6) give (1,2,3); with no samples the reciprocal is
 * infinity and the zero sum times it gives NaN components.
 */
using System;
using UnityEngine;

namespace com.fenvito.blackbox.Utils
{
    public class VectorAverager : Averager<Vector3>
    {
        public VectorAverager(float samplingWindow) : base(samplingWindow) {}

        protected override void Recalculate()
        {
            Vector3 sum = Vector3.zero;
            foreach (var sample in Samples)
            {
                sum += sample.Value;
            }
            Value = sum * (1f / Samples.Count);
        }
    }
}
