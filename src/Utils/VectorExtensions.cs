/*
 * Builds a Vector3 from the first three elements of a float array, and any extra elements are
 * ignored. For example, [1, 2, 3, 4] gives (1, 2, 3); an array shorter than three throws
 * IndexOutOfRangeException.
 */
using UnityEngine;

namespace com.fenvito.blackbox.Utils
{
    public static class VectorExtensions
    {
        public static Vector3 ToVector3(this float[] floats)
        {
            float[] data = new float[3];

            for (int i = 0; i < 3; i++)
            {
                data[i] = floats[i];
            }

            return new Vector3(data[0], data[1], data[2]);
        }
    }
}
