/*
 * Each time it is enabled, including in edit mode, copies RaycastTarget onto every Graphic that
 * GetComponentsInChildren returns for this object and its children.
 */
using UnityEngine;
using UnityEngine.UI;

namespace com.fenvito.blackbox.Framework.UI
{
	[ExecuteInEditMode]
	public class GraphicConfigurer : MonoBehaviour
	{
		#region ExecuteInEditMode

		public void OnEnable()
		{
			var graphics = GetComponentsInChildren<Graphic>();
			foreach( var g in graphics )
			{
				g.raycastTarget = RaycastTarget;
			}
		}

		#endregion
		#region Editor Fields

		public bool RaycastTarget;

		#endregion
	}
}
