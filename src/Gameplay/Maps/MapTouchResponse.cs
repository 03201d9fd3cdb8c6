/*
 * Detects quick taps on the map and sends a highlight wave across its boxes. A press counts as a
 * tap when it is released within 0.25 s and has moved less than a quarter inch. A tap dispatches
 * an event, then highlights each box gathered at Start after a delay proportional to its distance
 * from the touch.
 */
using com.fenvito.blackbox.Framework.Events;
using com.fenvito.blackbox.Gameplay.Boxes;
using com.fenvito.blackbox.Gameplay.Events;
using com.fenvito.blackbox.Utils;
using UnityEngine;
using UnityEngine.EventSystems;
using EventSystem = com.fenvito.blackbox.Framework.Events.EventSystem;

namespace com.fenvito.blackbox.Gameplay.Maps
{
	[RequireComponent(typeof(Map))]
	public class MapTouchResponse : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
	{
		public float WaveSpeed = 1;

		private const float TapInchesThreshold = 0.25f;
		private const float TapTimeThreshold = 0.25f;

		/// <summary>
		/// Boxes are collected once in Start, so boxes added later get no highlight.
		/// </summary>
		private Box[] _boxes;
		private RectTransform _rectTransform;
		private float _pointerDownTime;

		private void Start()
		{
			_rectTransform = GetComponent<RectTransform>();
			_boxes = gameObject.GetComponentsInChildren<Box>();
		}

		public void OnPointerDown(PointerEventData eventData)
		{
			_pointerDownTime = Time.time;
		}

		public void OnPointerUp(PointerEventData eventData)
		{
			if (Time.time - _pointerDownTime < TapTimeThreshold)
			{
				var pointerMovement = Vector2.Distance(eventData.pressPosition, eventData.position);
				// Example: 40 pixels at 320 dpi is 0.125 inches, which counts as a tap. If
				// Screen.dpi reports 0, the result is infinity or NaN and no tap is recognized.
				var pointerInches = pointerMovement / Screen.dpi;
				if (pointerInches < TapInchesThreshold)
				{
					EventSystem.Dispatch<MapTapEvent>();

					Vector2 localCursor;
					// The release point is converted into this RectTransform's local space before
					// distances are measured against each box's localPosition.
					RectTransformUtility.ScreenPointToLocalPointInRectangle(_rectTransform, eventData.position, eventData.pressEventCamera, out localCursor);
					ActivateWave(localCursor);
				}
			}
		}

		private void ActivateWave(Vector2 touchPosition)
		{
			for (int i = 0; i < _boxes.Length; i++)
			{
				var distance = Vector2.Distance(touchPosition, _boxes[i].transform.localPosition);
				// Example: with WaveSpeed 1, a box 256 units away lights after 2 s.
				var time = distance / WaveSpeed / 128;
				this.WaitForSeconds(time, _boxes[i].Highlight);
			}
		}
	}
}
