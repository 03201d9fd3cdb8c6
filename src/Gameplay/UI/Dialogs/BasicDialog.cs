/*
 * Drives a dialog through its Animator. Show, hide and close each set the matching trigger and
 * raise Shown or Hidden. State handlers keep Content kinematic while the Show state plays and
 * destroy the dialog, raising Destroyed, when the Hide or Close state exits.
 */
using com.fenvito.blackbox.Framework.Animations;
using com.fenvito.blackbox.Utils;
using UnityEngine;

namespace com.fenvito.blackbox.Gameplay.UI.Dialogs
{
    [RequireComponent(typeof(Animator))]
    public class BasicDialog : PhysicalDialog
    {
        private Animator _animator;

        /// <summary>
        /// Each event starts with an empty handler that can't be removed from outside, so Invoke
        /// works even with no subscribers.
        /// </summary>
        public event System.Action Shown = () => { };
        public event System.Action Hidden = () => { };
        public event System.Action Destroyed = () => { };

        protected override void Awake()
        {
            base.Awake();

            _animator = GetComponent<Animator>();
            
            var showHandler = _animator.GetStateHandler("Show");
            showHandler.Enter = () =>
            {
                // Content is kept out of physics for the show animation and returned to it once
                // that state exits.
                Content.isKinematic = true;
            };

            showHandler.Exit = () =>
            {
                Content.isKinematic = false;
            };
            
            var hideHandler = _animator.GetStateHandler("Hide");
            hideHandler.Exit = () =>
            {
                gameObject.SetActive(false);
                Destroy(gameObject);
                Destroyed.SafeInvoke();
            }; 
            
            var closeHandler = _animator.GetStateHandler("Close");
            closeHandler.Exit = () =>
            {
                gameObject.SetActive(false);
                Destroy(gameObject);
                Destroyed.SafeInvoke();
            };
        }

        protected override void OnShow()
        {
            base.OnShow();
            
            _animator.SetTrigger("Show");

            Shown.Invoke();
        }

        protected override void OnHide()
        {
            base.OnHide();

            _animator.SetTrigger("Hide");

            Hidden.Invoke();
        }

        protected override void OnClose()
        {
            base.OnClose();

            _animator.SetTrigger("Close");
            
            // Close raises Hidden as well, since there is no separate closed event.
            Hidden.Invoke();
        }
    }
}
