// Stands in for the engine's maths types: AnimationCurve and Keyframe (cubic Hermite between keys).
using System;

namespace UnityEngine
{
    [Serializable]
    public struct Keyframe
    {
        public float time;
        public float value;
        public float inTangent;
        public float outTangent;
    }

    [Serializable]
    public class AnimationCurve
    {
        public Keyframe[] keys = new Keyframe[0];

        // Outside the keys the curve holds the first or last value (the engine's default clamp mode).
        public float Evaluate(float time)
        {
            if (keys == null || keys.Length == 0)
            {
                return 0f;
            }
            var sorted = (Keyframe[])keys.Clone();
            Array.Sort(sorted, (a, b) => a.time.CompareTo(b.time));
            if (time <= sorted[0].time)
            {
                return sorted[0].value;
            }
            var last = sorted[sorted.Length - 1];
            if (time >= last.time)
            {
                return last.value;
            }
            var i = 1;
            while (sorted[i].time < time)
            {
                i++;
            }
            var k0 = sorted[i - 1];
            var k1 = sorted[i];
            var dt = k1.time - k0.time;
            if (dt <= 0f)
            {
                return k1.value;
            }
            if (float.IsInfinity(k0.outTangent) || float.IsInfinity(k1.inTangent))
            {
                return k0.value;
            }
            // Keyframe has no weights here, so every segment is a plain cubic Hermite. This
            // matches what Unity draws only for unweighted keys.
            var t = (time - k0.time) / dt;
            var t2 = t * t;
            var t3 = t2 * t;
            var h00 = 2f * t3 - 3f * t2 + 1f;
            var h10 = t3 - 2f * t2 + t;
            var h01 = -2f * t3 + 3f * t2;
            var h11 = t3 - t2;
            return h00 * k0.value + h10 * dt * k0.outTangent + h01 * k1.value + h11 * dt * k1.inTangent;
        }
    }
}
