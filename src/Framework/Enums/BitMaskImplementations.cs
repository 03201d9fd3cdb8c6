/*
 * Marks fields for a bitmask inspector and tests enum flags. The HasFlag extension reports whether
 * every bit of a flag is set in a mask of the same enum type. Axis supplies three combinable bits.
 */
using System;
using JetBrains.Annotations;
using UnityEngine;

namespace Framework.Enums
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = false)]
    public class BitMaskAttribute : PropertyAttribute
    {
        public readonly bool ShowAsToggles;
        
        public BitMaskAttribute(bool showAsToggles = false)
        {
            ShowAsToggles = showAsToggles;
        }
    }

    public static class EnumUtils
    {
        /// <summary>
        /// For use with enums that apply the FlagsAttribute
        /// </summary>
        /// <returns>Whether or not a flag is set</returns>
        public static bool HasFlag(this Enum mask, [NotNull] Enum flag)
        {
            var testType = mask.GetType();
            var flgType = flag.GetType();
 
            //Type Mismatch testing
            if (testType != flgType)
            {
                // Types must match exactly, even when the underlying numbers agree.
                throw new ArgumentException(String.Format(
                    "FlagType {0} Does Not Match MaskType {1}", flgType, testType), "flag");
            }
            
            ulong decMask = Convert.ToUInt64(mask);
            ulong decFlag = Convert.ToUInt64(flag);
            // True only when all flag bits are present: mask 5 (X|Z) with flag 3 (X|Y) gives
            // 5&3=1, not 3, so false. A zero flag always returns true.
            return (decMask & decFlag) == decFlag;
        }
    
    }
    
    [Flags]
    public enum Axis
    {
        /// <summary>
        /// Distinct powers of two, so axes combine without overlap.
        /// </summary>
        X = 0x1,
        Y = 0x2,
        Z = 0x4,
    }
}
