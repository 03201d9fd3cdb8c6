/*
 * Re-exposes Unity's pointer, drag and click callbacks on this GameObject as C# events. There is
 * one event per handler interface, and each is raised with the same PointerEventData it received.
 * Other components subscribe to these events instead of implementing the EventSystems interfaces
 * themselves. Subclasses can override the handlers to add behaviour before or after forwarding.
 */
using UnityEngine;
using System;
using UnityEngine.EventSystems;

using com.fenvito.blackbox.Utils;

namespace com.fenvito.blackbox.Inputs
{
	public class InputEventProvider : MonoBehaviour,
		IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler,
		IBeginDragHandler, IDragHandler, IEndDragHandler, IPointerClickHandler
	{
		public event Action<PointerEventData> PointerEnter;
		public event Action<PointerEventData> PointerExit;
		public event Action<PointerEventData> PointerDown;
		public event Action<PointerEventData> PointerUp;
		public event Action<PointerEventData> BeginDrag;
		public event Action<PointerEventData> Drag;
		public event Action<PointerEventData> EndDrag;
		public event Action<PointerEventData> PointerClick;

		public virtual void OnPointerEnter(PointerEventData eventData)
		{
			PointerEnter.SafeInvoke(eventData);
		}
		
		public virtual void OnPointerExit(PointerEventData eventData)
		{
			PointerExit.SafeInvoke(eventData);
		}
		
		public virtual void OnPointerDown(PointerEventData eventData)
		{
			PointerDown.SafeInvoke(eventData);
		}
		
		public virtual void OnPointerUp(PointerEventData eventData)
		{
			PointerUp.SafeInvoke(eventData);
		}
		
		public virtual void OnBeginDrag(PointerEventData eventData)
		{
			BeginDrag.SafeInvoke(eventData);
		}
		
		public virtual void OnDrag(PointerEventData eventData)
		{
			Drag.SafeInvoke(eventData);
		}
		
		public virtual void OnEndDrag(PointerEventData eventData)
		{
			EndDrag.SafeInvoke(eventData);
		}

		/// <summary>
		/// Unlike the other handlers, this one is not virtual, so subclasses cannot override click
		/// forwarding.
		/// </summary>
		public void OnPointerClick(PointerEventData eventData)
		{
			PointerClick.SafeInvoke(eventData);
		}
	}
}
