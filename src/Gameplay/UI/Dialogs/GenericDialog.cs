/*
 * Applies a GenericDialogConfiguration to a BasicDialog: Initialize sets confirmation and then
 * hands the configuration to a child GenericDialogView, found once and cached.
 */
using UnityEngine;

namespace com.fenvito.blackbox.Gameplay.UI.Dialogs
{ 
	[RequireComponent(typeof(Animator))]
	public class GenericDialog : BasicDialog
    {
        private GenericDialogView _view;

        public void Initialize(GenericDialogConfiguration configuration)
        {
            // Without Buttons, confirmation is off whatever the flag says.
            ConfirmationRequired = configuration.Buttons != null && configuration.ConfirmationRequired;
            if (_view == null)
            {
                _view = GetComponentInChildren<GenericDialogView>();
            }
            _view.ApplyConfiguration(this, configuration);
        }
    }
}
