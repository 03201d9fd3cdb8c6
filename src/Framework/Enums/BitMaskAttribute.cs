/*
 * Marks an enum field or property to be drawn as a bit mask in the inspector. ShowAsToggles
 * carries a style choice to the PropertyDrawer that handles this attribute.
 */
namespace com.fenvito.blackbox.Framework.Enums
{
    using System;
    using UnityEngine;

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class BitMaskAttribute : PropertyAttribute
    {
        public readonly bool ShowAsToggles;

        public BitMaskAttribute(bool showAsToggles = false)
        {
            ShowAsToggles = showAsToggles;
        }
    }
}
