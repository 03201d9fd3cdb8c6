/*
 * Turns UI pointer events received on this object into touch events expressed in the local
 * coordinates of a chosen RectTransform. Pointer down records the time and raises TouchDown.
 * Pointer up raises Tap only when the press was short and moved little. Drag and end drag raise
 * Drag and DragEnd with start, current and total-delta positions. Awake picks the camera used for
 * the conversion, and when no coordinate space is set, raw screen positions are passed through.
 */
using System;
using com.fenvito.blackbox.Utils;
using UnityEngine;
using UnityEngine.EventSystems;

namespace com.fenvito.blackbox.Gameplay
{
    /// <summary>
    /// Provides touch events as delegate
    /// </summary>
    public class TouchEventsProvider : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IDragHandler, IEndDragHandler
    {
        /// <summary>
        /// Defines the screen space area of tap events to be detected. Same results on all the devices,
        /// since converts to inches. Doesn't address the overlapping pointer events (through multiple
        /// screen outputs).
        /// </summary>
        private const float TapInchesThreshold = 0.25f;

        /// <summary>
        /// Maximum seconds between pointer down and up for a tap, measured with Time.time, so it
        /// follows the time scale.
        /// </summary>
        private const float TapTimeThreshold = 0.25f;

        /// <summary>
        /// Written in OnPointerDown and read in OnPointerUp to time the press.
        /// </summary>
        private float _pointerDownTime;

        /// <summary>
        /// Target rectangle for all reported positions; when null, screen positions are returned as
        /// they are.
        /// </summary>
        [SerializeField]
        private RectTransform _coordinateSpace;

        /// <summary>
        /// Stays null for a screen-space overlay canvas, which RectTransformUtility accepts as "no
        /// camera".
        /// </summary>
        private Camera _camera;

        private void Awake()
        {
            // A screen-space overlay canvas maps screen points without a camera; any other canvas
            // without one falls back to the main camera.
            var canvas = _coordinateSpace != null ? _coordinateSpace.GetComponentInParent<Canvas>() : null;
            if (canvas != null && canvas.renderMode == RenderMode.ScreenSpaceOverlay)
                return;
            if (canvas != null)
                _camera = canvas.worldCamera;
            if (_camera == null)
                _camera = Camera.main;
        }

        public event Action<Vector2> TouchDown;

        public void OnPointerDown(PointerEventData eventData)
        {
            _pointerDownTime = Time.time;
            TouchDown.SafeInvoke(ActualizePoint(eventData.position));
        }

        public event Action<Vector2> Tap;

        public void OnPointerUp(PointerEventData eventData)
        {
            // Example: press at (100,100) and release at (130,140) after 0.1 s gives 50 px; at 326
            // dpi that is about 0.15 in, under 0.25, so a tap is raised. If Screen.dpi is 0 the
            // division gives infinity or NaN and no tap is raised.
            var time = Time.time - _pointerDownTime;
            if (time < TapTimeThreshold)
            {
                var delta = Vector2.Distance(eventData.pressPosition, eventData.position);
                var inches = delta / Screen.dpi;
                if (inches < TapInchesThreshold)
                {
                    Tap.SafeInvoke(ActualizePoint(eventData.position));
                }
            }
        }

        public event Action<TouchData> Drag;

        public void OnDrag(PointerEventData eventData)
        {
            Drag.SafeInvoke(GetTouchData(eventData));
        }

        public event Action<TouchData> DragEnd;

        public void OnEndDrag(PointerEventData eventData)
        {
            DragEnd.SafeInvoke(GetTouchData(eventData));
        }

        /// <summary>
        /// Both positions are converted, so TotalDelta is measured in the coordinate space rather
        /// than in screen pixels.
        /// </summary>
        private TouchData GetTouchData(PointerEventData eventData)
        {
            var touchData = new TouchData
            {
                CurrentPosition = ActualizePoint(eventData.position),
                StartingPosition = ActualizePoint(eventData.pressPosition)
            };
            touchData.TotalDelta = touchData.CurrentPosition - touchData.StartingPosition;
            return touchData;
        }

        /// <summary>
        /// Scales by rect width over camera pixel width; for example, with a rect 1080 wide and a
        /// camera 540 px wide, 10 px becomes 20 units.
        /// </summary>
        private float ActualizeSize(float screenSpaceSize)
        {
            return screenSpaceSize * _coordinateSpace.rect.width / _camera.pixelWidth;
        }

        private Vector3 ActualizeVector(Vector3 screenSpaceVector)
        {
            return screenSpaceVector * _coordinateSpace.rect.width / _camera.pixelWidth;
        }

        /// <summary>
        /// Converts a screen point to a local point of _coordinateSpace using the camera chosen in
        /// Awake.
        /// </summary>
        private Vector2 ActualizePoint(Vector3 screenPosition)
        {
            if (_coordinateSpace == null)
                return screenPosition;

            var result = Vector2.zero;
            RectTransformUtility.ScreenPointToLocalPointInRectangle(_coordinateSpace, screenPosition, _camera,
                out result);
            return result;
        }

        /// <summary>
        /// Positions in the coordinate space; TotalDelta is CurrentPosition minus StartingPosition.
        /// </summary>
        public struct TouchData
        {
            public Vector2 StartingPosition;
            public Vector2 CurrentPosition;
            public Vector2 TotalDelta;
        }
    }
}
