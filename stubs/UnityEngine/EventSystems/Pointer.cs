// Stand-in for the engine's input module: the host's taps and drags, sent to the pointer handlers as the EventSystem would.
using System;
using System.Linq;
using UnityEngine.EventSystems;

namespace UnityEngine.StandIn
{
    public static class Pointer
    {
        /// <summary>Pointer down, up (to the object that took the down) and click at a screen position (default: the screen's centre).</summary>
        public static void Tap(GameObject target, Vector2? position = null)
        {
            var data = new PointerEventData { position = position ?? new Vector2(Screen.width / 2f, Screen.height / 2f), pressEventCamera = EventCamera(target) };
            data.pressPosition = data.position;
            var pressed = Execute<IPointerDownHandler>(target, data, h => h.OnPointerDown(data));
            Execute<IPointerUpHandler>(pressed, data, h => h.OnPointerUp(data), false);
            Execute<IPointerClickHandler>(target, data, h => h.OnPointerClick(data));
        }

        /// <summary>Pointer down, begin drag, drag in equal steps (one a frame) from one screen position to another, pointer up (to the object that took the down), end drag.</summary>
        public static void Drag(GameObject target, Vector2 from, Vector2 to, int steps)
        {
            var data = new PointerEventData { position = from, pressPosition = from, pressEventCamera = EventCamera(target) };
            var pressed = Execute<IPointerDownHandler>(target, data, h => h.OnPointerDown(data));
            Execute<IBeginDragHandler>(target, data, h => h.OnBeginDrag(data));
            for (int i = 1; i <= Math.Max(1, steps); i++)
            {
                var next = Vector2.Lerp(from, to, (float)i / Math.Max(1, steps));
                data.delta = next - data.position;
                data.position = next;
                Execute<IDragHandler>(target, data, h => h.OnDrag(data));
                // A finger moves one step a frame, so handlers that read the drag each frame see it.
                Runtime.Frame();
            }
            Execute<IPointerUpHandler>(pressed, data, h => h.OnPointerUp(data), false);
            Execute<IEndDragHandler>(target, data, h => h.OnEndDrag(data));
        }

        /// <summary>The camera of the root canvas that takes the event, as its raycaster gives it: none for an overlay canvas.</summary>
        private static Camera EventCamera(GameObject target)
        {
            var canvas = target.GetComponentsInParent<Canvas>().LastOrDefault();
            return canvas == null || canvas.renderMode == RenderMode.ScreenSpaceOverlay ? null : canvas.worldCamera;
        }

        /// <summary>Sends to the handlers on the target or, when bubbling, its nearest ancestor that has one, as ExecuteEvents.ExecuteHierarchy does; returns the object that took the event.</summary>
        private static GameObject Execute<T>(GameObject target, PointerEventData data, Action<T> send, bool bubble = true) where T : IEventSystemHandler
        {
            for (var t = target == null ? null : target.transform; t != null; t = bubble ? t.parent : null)
            {
                var handlers = Array.FindAll(t.GetComponents<T>(), h => !(h is Behaviour b) || b.isActiveAndEnabled);
                if (handlers.Length > 0)
                {
                    foreach (var handler in handlers)
                    {
                        try
                        {
                            send(handler);
                        }
                        catch (Exception e)
                        {
                            Debug.LogException(e);
                        }
                    }
                    return t.gameObject;
                }
            }
            return null;
        }
    }
}
