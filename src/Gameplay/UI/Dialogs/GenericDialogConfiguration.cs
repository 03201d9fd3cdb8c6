/*
 * Plain data for one dialog's content, buttons and hide callback.
 */
using UnityEngine;
using System;

namespace com.fenvito.blackbox.Gameplay.UI.Dialogs
{
	public class GenericDialogConfiguration
    {
        public Sprite Icon;
        public string Title;
        public string Message;
        public string Note;
        public ButtonConfiguration[] Buttons;
        public Action OnHideAction;

        /// <summary>
        /// GenericDialog.Initialize treats this as false when Buttons is null.
        /// </summary>
        public bool ConfirmationRequired = true;
    }
}
