using UnityEngine;

namespace com.fenvito.blackbox.Framework.Utils
{
    public static class MathEx
    {
        /// <summary>
        /// True when a and b differ by at most tolerance, e.g. 0.98 and 1 with 0.05.
        /// </summary>
        public static bool Approximately(this float a, float b, float tolerance)
        {
            return Mathf.Abs(a - b) <= tolerance;
        }

        /// <summary>
        /// True when value lies between min and max, both ends included.
        /// </summary>
        public static bool InRange(float value, float min, float max)
        {
            return value >= min && value <= max;
        }
    }
}
