/*
 * Passes 3D collision enter and exit messages to the assignable Enter and Exit actions through
 * SafeInvoke.
 */
using System;
using com.fenvito.blackbox.Utils;
using UnityEngine;

namespace com.fenvito.blackbox.Framework.Physics
{
	public class CollisionListener : MonoBehaviour
	{
		#region Fields

		public Action<Collision> Enter;
		public Action<Collision> Exit;

		#endregion
		#region MonoBehaviour

		void OnCollisionEnter( Collision collision )
		{
			Enter.SafeInvoke( collision );
		}

		void OnCollisionExit( Collision collision )
		{
			Exit.SafeInvoke( collision );
		}

		#endregion
	}
}
