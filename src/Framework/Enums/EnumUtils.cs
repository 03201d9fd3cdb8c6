/*
 * Extension method that reports whether every bit set in flag is also set in mask.
 */
namespace com.fenvito.blackbox.Framework.Enums
{
    using System;
    using JetBrains.Annotations;

    public static class EnumUtils
    {
        public static bool HasFlag(this Enum mask, [NotNull] Enum flag)
        {
            var maskType = mask.GetType();
            var flagType = flag.GetType();
            // Enums of different types are rejected instead of having their raw numbers compared.
            if (maskType != flagType)
            {
                throw new ArgumentException($"FlagType {flagType} Does Not Match MaskType {maskType}", nameof(flag));
            }
            var maskVal = Convert.ToUInt64(mask);
            var flagVal = Convert.ToUInt64(flag);
            // For example, mask 0b0110 with flag 0b0010 gives true, and with flag 0b0011 gives
            // false. A zero flag always gives true.
            return (maskVal & flagVal) == flagVal;
        }
    }
}
