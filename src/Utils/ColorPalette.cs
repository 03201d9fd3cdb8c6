/*
 * Component that only holds an inspector-set array of colours for other code to read.
 */
using UnityEngine;

namespace com.fenvito.blackbox.Utils
{
    public class ColorPalette : MonoBehaviour
    {
        public Color[] Colors;
    }
}
