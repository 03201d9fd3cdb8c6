/*
 * Class with only an empty public constructor and no other members.
 */
using UnityEngine;

namespace com.fenvito.blackbox.Utils
{
    public class RectTransformUtils
    {
        public RectTransformUtils()
        {
            
        }
    }
}
