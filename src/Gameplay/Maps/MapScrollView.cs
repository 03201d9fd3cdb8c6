/*
 * Scrolls an orthographic camera over the map by dragging, with inertia and rubber-band edges. The
 * pointer and drag callbacks only record the pointer count, the dragging flag and the latest
 * delta. LateUpdate does the work each frame: it measures how far the view sticks out of the soft
 * bounds and moves the camera by the drag, damped as it nears the hard bounds. After release it
 * lets the averaged velocity decay while pulling back any overflow. The bounds are converted to
 * pixels once, in Awake.
 */
using com.fenvito.blackbox.Core;
using com.fenvito.blackbox.Framework.Events;
using com.fenvito.blackbox.Gameplay.Events;
using com.fenvito.blackbox.Utils;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.EventSystems;
using EventSystem = com.fenvito.blackbox.Framework.Events.EventSystem;

namespace com.fenvito.blackbox.Gameplay.Maps
{
	public class MapScrollView : MonoBehaviour, IBeginDragHandler, IDragHandler, IPointerDownHandler, IPointerUpHandler
	{
		public float MaxReleaseSpeed = 5f;
		public float SlideDecelerationFactor = 2;
		public float SlideStopThreshold = 1;
		public float OverdragFactor = 1f;
		public float MaxReturnSpeed = 100f;

		public Camera Camera;
		public RectTransform SoftBounds;
		public RectTransform HardBounds;

		/// <summary>
		/// The first factor is world units per screen pixel, the second canvas units per pixel.
		/// Speed fields are in canvas units and are divided by the second factor to get pixels.
		/// </summary>
		private float _screenToWorldScaleFactor;
		private float _screenToCanvasScaleFactor;

		private Rect _softBounds;
		private Rect _hardBounds;

		private bool _dragging;
		private bool _processOverdragEvent = true;

		private Vector2 _lastDragDelta;
		private Vector2 _currentVelocity;

		private VectorAverager _dragSpeedAverage;

		private Paddings _maxPaddings;

		private int _pointersCount;

		/// <summary>
		/// Gap on each side between an inner and an outer rect, positive when the inner rect lies
		/// inside. Here it is the room between the soft and hard bounds.
		/// </summary>
		private struct Paddings
		{
			public float Left;
			public float Top;
			public float Right;
			public float Bottom;

			public Paddings(Rect innerRect, Rect outerRect)
			{
				Left = innerRect.xMin - outerRect.xMin;
				Top = outerRect.yMax - innerRect.yMax;
				Right = outerRect.xMax - innerRect.xMax;
				Bottom = innerRect.yMin - outerRect.yMin;
			}
		}

		private void Awake()
		{
			var canvas = GetComponentInParent<Canvas>();
			var canvasRect = canvas.GetComponent<RectTransform>().rect;
			// Example: a 1080-wide canvas on a 2160-pixel camera gives 0.5 canvas units per pixel,
			// and orthographic size 5 at 1000 pixels high gives 0.01 world units per pixel.
			_screenToCanvasScaleFactor = canvasRect.width / Camera.pixelWidth;
			_screenToWorldScaleFactor = 2 * Camera.orthographicSize / Camera.pixelHeight;

			// This must follow the factors above, because GetScreenSpaceRect divides by the canvas
			// factor.
			_softBounds = GetScreenSpaceRect(SoftBounds);
			_hardBounds = GetScreenSpaceRect(HardBounds);

			_maxPaddings = new Paddings(_softBounds, _hardBounds);
			_dragSpeedAverage = new VectorAverager(0.1f);
		}

		public void OnPointerDown(PointerEventData eventData)
		{
			// The pointer count lets inertia start only when the last finger lifts.
			_pointersCount++;
		}

		public void OnBeginDrag(PointerEventData eventData)
		{
			_dragging = true;
			// Old samples are dropped so the release speed reflects only this drag.
			_dragSpeedAverage.Clear();
		}

		public void OnDrag(PointerEventData eventData)
		{
			_lastDragDelta = eventData.delta;
		}

		public void OnPointerUp(PointerEventData eventData)
		{
			_pointersCount--;

			if (_pointersCount == 0)
			{
				if (_dragging)
				{
					_dragging = false;
					// The release speed is capped in pixels: MaxReleaseSpeed 5 at 0.5 canvas units
					// per pixel allows 10 pixels per frame.
					var maxReleaseSpeedUnityUnits = MaxReleaseSpeed / _screenToCanvasScaleFactor;
					var averageVelocity = _dragSpeedAverage.Value;
					if (averageVelocity.magnitude > maxReleaseSpeedUnityUnits)
					{
						averageVelocity = averageVelocity.normalized * maxReleaseSpeedUnityUnits;
					}

					_currentVelocity = averageVelocity;
				}
			}

			// Every pointer release re-arms the overdrag event.
			_processOverdragEvent = true;
		}

		private void LateUpdate()
		{
			// The camera position is converted to pixels, and the screen-sized rect around it is
			// checked against the soft bounds.
			var currentPosition = (Vector2)Camera.transform.position / _screenToWorldScaleFactor;
			var screenBounds = new Rect(currentPosition - Camera.pixelRect.size / 2, Camera.pixelRect.size);
			var overflow = CalculateBoundsOverflow(screenBounds, _softBounds);

			if (_dragging)
			{
				// Dragging the content one way moves the camera the other way.
				var velocity = -_lastDragDelta;

				var limitExceeded = false;

				// Damping applies only when the overflow is at least half the screen and the drag
				// would increase it. Example: Left padding 800, overflow -400 and velocity -20
				// give a target of -420, so Lerp gives 0.475 and cubing it gives about 0.107 times
				// OverdragFactor.
				if (Mathf.Abs(overflow.x) >= Screen.width / 2 && overflow.x * velocity.x > 0)
				{
					var targetOverflow = overflow.x + velocity.x;
					var maxOverflow = (Mathf.Sign(velocity.x) > 0) ? _maxPaddings.Right : _maxPaddings.Left;
					var overdrag = Mathf.Pow(Mathf.Lerp(1, 0, Mathf.Abs(targetOverflow / maxOverflow)), 3) * OverdragFactor;
					velocity.x *= overdrag;
					limitExceeded = true;
				}

				if (Mathf.Abs(overflow.y) > Screen.height / 2 && overflow.y * velocity.y > 0)
				{
					var targetOverflow = overflow.y + velocity.y;
					var maxOverflow = (Mathf.Sign(velocity.y) > 0) ? _maxPaddings.Top : _maxPaddings.Bottom;
					var overdrag = Mathf.Pow(Mathf.Lerp(1, 0, Mathf.Abs(targetOverflow / maxOverflow)), 3) * OverdragFactor;
					velocity.y *= overdrag;
					limitExceeded = true;
				}

				// The event fires once, then stays quiet until the next pointer up.
				if (limitExceeded && _processOverdragEvent)
				{
					EventSystem.Dispatch<MapOverdragEvent>();
					_processOverdragEvent = false;
				}

				_currentVelocity = velocity;
				// The damped per-frame velocities are sampled so release inertia matches the
				// recent drag.
				_dragSpeedAverage.AddSample(_currentVelocity);
			}
			else
			{
				var magnitude = _currentVelocity.magnitude;
				// Each second the speed drops by SlideDecelerationFactor times itself, a roughly
				// exponential slowdown; below the threshold in pixels it snaps to zero. Example:
				// factor 2, speed 10 and dt 0.016 leave 9.68.
				if (magnitude > SlideStopThreshold / _screenToCanvasScaleFactor)
				{
					_currentVelocity = Vector3.MoveTowards(_currentVelocity, Vector3.zero, SlideDecelerationFactor * magnitude * Time.deltaTime);
				}
				else
				{
					_currentVelocity = Vector2.zero;
				}

				var maxReturnSpeed = MaxReturnSpeed / _screenToCanvasScaleFactor;
				// Overflow replaces inertia on that axis with a return speed proportional to it,
				// scaled by the Left or Top padding in both directions. Example: 200 pixels of
				// return speed with overflow -40 and Left 400 gives +20 pixels per frame.
				if (!overflow.x.Equals(0))
				{
					_currentVelocity.x = -maxReturnSpeed * overflow.x / _maxPaddings.Left;
				}

				if (!overflow.y.Equals(0))
				{
					_currentVelocity.y = -maxReturnSpeed * overflow.y / _maxPaddings.Top;
				}
			}

			// At 0.01 pixels per frame or less the camera stays put.
			if (_currentVelocity.magnitude > 0.01f)
			{
				var positionDelta = (Vector3)(_currentVelocity * _screenToWorldScaleFactor);
				Camera.transform.position += positionDelta;
			}

			// Clearing the delta means a frame without an OnDrag call adds no drag movement.
			_lastDragDelta = Vector2.zero;
		}

		private Rect GetScreenSpaceRect(RectTransform rectTransform)
		{
			// Size and world position are both divided by canvas units per pixel, and the rect is
			// centered on that position.
			var sizeDelta = (Vector3)(rectTransform.rect.size / _screenToCanvasScaleFactor);
			var pos = rectTransform.position / _screenToCanvasScaleFactor;

			return new Rect(pos - sizeDelta * 0.5f, sizeDelta);
		}

		/// <summary>
		/// Signed overflow per axis: negative past the outer minimum edge, positive past the
		/// maximum edge, zero inside. When the inner rect is wider than the outer one, only the
		/// minimum side is reported.
		/// </summary>
		private Vector2 CalculateBoundsOverflow(Rect innerBounds, Rect outerBounds)
		{
			var result = new Vector2();

			if (innerBounds.xMin < outerBounds.xMin)
			{
				result.x = innerBounds.xMin - outerBounds.xMin;
			}
			else if (innerBounds.xMax > outerBounds.xMax)
			{
				result.x = innerBounds.xMax - outerBounds.xMax;
			}

			if (innerBounds.yMin < outerBounds.yMin)
			{
				result.y = innerBounds.yMin - outerBounds.yMin;
			}
			else if (innerBounds.yMax > outerBounds.yMax)
			{
				result.y = innerBounds.yMax - outerBounds.yMax;
			}

			return result;
		}
	}
}
