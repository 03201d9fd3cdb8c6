/*
 * Returns a uniformly chosen element using Unity's integer Random.Range, whose upper bound is
 * exclusive, or default(T) for an empty array.
 */
using UnityEngine;

namespace com.fenvito.blackbox.Framework.Extensions
{
	public static class ArrayExtensions
	{
		public static T Random<T>( this T[] array )
		{
			if( array.Length > 0 )
			{
				var randomIndex = UnityEngine.Random.Range( 0, array.Length );
				return array[randomIndex];
			}

			return default(T);
		}
	}
}
