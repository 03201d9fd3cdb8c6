/*
 * On tap, if permissions are missing, shows a dialog listing them. Its Ok button hides the dialog
 * and asks the handler to request the permissions.
 */
using System.Linq;
using com.fenvito.blackbox.Core;
using com.fenvito.blackbox.Gameplay.UI.Dialogs;
using com.fenvito.blackbox.Localization;
using com.fenvito.blackbox.PlatformToolkit;
using UnityEngine;

namespace com.fenvito.blackbox.Gameplay.Levels.Requirements
{
    public class BoxLock : MonoBehaviour
    {
        public LevelRequirementsHandler RequirementsHandler;

        public void OnTap()
        {
            if (!RequirementsHandler.IsPermissionsSatisfied())
            {
                // Declared before the config so the button lambda can capture the variable that
                // ShowGenericDialog assigns later.
                GenericDialog dialog = null;
                // The message is the localized prefix followed by the missing permission names
                // joined with ", ", for example "A, B".
                var config = new GenericDialogConfiguration()
                {
                    Title = MonoSingleton<LocalizationManager>.Instance.GetString("Dialog.PermissionsRequest.Title"),
                    Message = string.Format("{0} ",
                        MonoSingleton<LocalizationManager>.Instance.GetString("Dialog.PermissionsRequest.Message")) +
                              RequirementsHandler.UnsatisfiedPermissions.Select(p => p.ToString()).Aggregate((s1, s2) => s1 + ", " + s2),
                    Buttons = new[]
                    {
                        new ButtonConfiguration()
                        {
                            Label = "Ok",
                            Action =
                                () =>
                                {
                                    dialog.Hide();
                                    RequirementsHandler.RequestPermissions();
                                }
                        }
                    }
                };

                dialog = DialogSystem.ShowGenericDialog(config);
            }
        }
    }
}
