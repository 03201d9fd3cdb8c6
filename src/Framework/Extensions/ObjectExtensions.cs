/*
 * Destroys immediately whenever running inside the editor, including play mode in the editor, and
 * with Unity's deferred Destroy in a player.
 */
using UnityEngine;

namespace com.fenvito.blackbox.Framework.Extensions
{
	public static class ObjectExtensions
	{
		public static void SafeDestroy( this Object obj )
		{
			if( Application.isEditor )
			{
				Object.DestroyImmediate( obj );
			}
			else
			{
				Object.Destroy( obj );
			}
		}
	}
}
