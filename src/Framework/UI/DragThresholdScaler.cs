/*
 * Sets the EventSystem's pixel drag threshold once, at Start, from a physical distance in
 * millimeters and the screen's dpi.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace com.fenvito.blackbox.Framework.UI
{
	[RequireComponent( typeof ( EventSystem ) )]
	public class DragThresholdScaler : MonoBehaviour
	{
		#region Constants

		const float InchToMillimeterRatio = 1f / 25.4f;

		#endregion
		#region Editor Fields

		[SerializeField]
		float _dragThresholdInMillimeters = 0.3f;

		#endregion
		#region MonoBehaviour

		void Start()
		{
			var eventSystem = GetComponent<EventSystem>();
			// Millimeters are divided by 25.4 to get inches, then multiplied by dots per inch. For
			// example, 0.3 mm at 326 dpi is about 3.85, which rounds to 4 pixels.
			var threshold = _dragThresholdInMillimeters * InchToMillimeterRatio * Screen.dpi;
			eventSystem.pixelDragThreshold = Mathf.RoundToInt( threshold );
		}

		#endregion
	}
}
