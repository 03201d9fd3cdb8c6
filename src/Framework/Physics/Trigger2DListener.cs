/*
 * Declares handlers for 2D trigger enter and exit messages with empty bodies.
 */
using UnityEngine;

namespace com.fenvito.blackbox.Framework.Physics
{
	public class Trigger2DListener : MonoBehaviour
	{
		#region MonoBehaviour

		void OnTriggerEnter2D( Collider2D collider )
		{
			
		}

		void OnTriggerExit2D( Collider2D collider )
		{

		}

		#endregion
	}
}
