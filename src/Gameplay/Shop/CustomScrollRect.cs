/*
 * Extends ScrollRect with a parameterless UnityEvent raised after the base end-of-drag handling.
 * ShopScreen uses it to react the moment the player releases a drag.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace com.fenvito.blackbox.Gameplay.Shop
{
    public class CustomScrollRect : ScrollRect
    {
        private readonly UnityEvent _onEndDragEvent = new UnityEvent();

        public UnityEvent OnEndDragEvent
        {
            get { return _onEndDragEvent; }
        }

        public override void OnEndDrag(PointerEventData eventData)
        {
            base.OnEndDrag(eventData);
            _onEndDragEvent.Invoke();
        }
    }
}
