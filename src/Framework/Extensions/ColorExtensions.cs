/*
 * Converts between packed 32-bit 0xRRGGBBAA values and Unity Color or Color32, reading red from
 * the top byte down to alpha in the lowest.
 */
using System;

using UnityEngine;

namespace com.fenvito.blackbox.Framework.Extensions
{
	public static class ColorExtensions
	{
		/// <summary>
		/// Color32 is a struct, so the receiver is a copy. The caller must use the returned value,
		/// and every channel is overwritten.
		/// </summary>
		public static Color32 FromHex( this Color32 instance, uint hex )
		{
			instance.r = (byte)( hex >> 0x18 );
			instance.g = (byte)( hex >> 0x10 & 255 );
			instance.b = (byte)( hex >> 0x8 & 255 );
			instance.a = (byte)( hex & 255 );
			return instance;
		}

		public static Color ToColor( this uint rgba )
		{
			const uint allBits = 0xFFFFFFFF;
			var value = rgba & allBits;
			var r = (byte)( ( value >> 0x18 & 255 ) );
			var g = (byte)( ( value >> 0x10 & 255 ) );
			var b = (byte)( ( value >> 0x8 & 255 ) );
			var a = (byte)( ( value >> 0x0 & 255 ) );
			return new Color32( r, g, b, a );
		}

		public static Color ToColor( this int rgb )
		{
			const uint maxAlpha = 0xFF;
			// Example: 0x336699 becomes 0x336699FF, which is opaque. The int & uint mix yields a
			// long, so an rgb above 24 bits or a negative rgb exceeds the uint range and makes
			// Convert.ToUInt32 throw.
			var rgba = ( ( rgb & 0xFFFFFFFF ) << 8 ) | maxAlpha;
			return Convert.ToUInt32( rgba ).ToColor();
		}

		public static uint ToRGBA( this Color32 color )
		{
			const uint allBits = 0xFFFFFFFF;
			return ( (uint)color.r << 0x18 | (uint)color.g << 0x10 | (uint)color.b << 0x8 | (uint)color.a << 0x0 ) & allBits;
		}

		public static uint ToRGBA( this Color color )
		{
			// The Color to Color32 conversion reduces each channel to a byte before packing.
			return ((Color32)color).ToRGBA();
		}

		public static Color WithAlpha( this Color color, float alpha )
		{
			return new Color( color.r, color.g, color.b, alpha );
		}
	}
}
