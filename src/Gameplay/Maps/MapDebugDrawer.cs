/*
 * Runs in edit mode as well and keeps the most recently enabled instance in a static field, beside
 * the Grid and Points toggles.
 */
using UnityEngine;

namespace com.fenvito.blackbox.Gameplay.Maps
{
	[ExecuteInEditMode]
	public class MapDebugDrawer : MonoBehaviour
	{
		public bool Grid;
		public bool Points;

		private static MapDebugDrawer _instance;
		private static GUIStyle _pointLabelStyle;

		private void OnEnable()
		{
			_instance = this;
		}
	}
}
