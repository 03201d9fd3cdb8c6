using Framework.Enums;

using UnityEngine;

namespace com.fenvito.blackbox.Framework.Extensions
{
	public static class TransformExtensions
	{
		/// <summary>
		/// Only the axes flagged in axis are taken from position; the rest keep the transform's
		/// current world values. For example, Axis.X | Axis.Z moves x and z and keeps y.
		/// </summary>
		public static void SetPosition( this Transform transform, Vector3 position, Axis axis )
		{
			var currentPosition = transform.position;
			if( EnumUtils.HasFlag( axis, Axis.X ) )
				currentPosition.x = position.x;
			if( EnumUtils.HasFlag( axis, Axis.Y ) )
				currentPosition.y = position.y;
			if( EnumUtils.HasFlag( axis, Axis.Z ) )
				currentPosition.z = position.z;

			transform.position = currentPosition;
		}
	}
}
