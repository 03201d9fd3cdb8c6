/*
 * Forwards pointer-down events on this object to a single callback.
 */
using System;
using com.fenvito.blackbox.Utils;
using UnityEngine;
using UnityEngine.EventSystems;

namespace com.fenvito.blackbox.Gameplay.Tutorial
{
    public class TutorialEventDispatcher : MonoBehaviour, IPointerDownHandler
    {
        private Action _callback;

        /// <summary>
        /// Replaces any earlier callback, because only one is held.
        /// </summary>
        public void SetCallback(Action callback)
        {
            _callback = callback;
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            _callback.SafeInvoke();
        }
    }
}
