/*
 * Runs the first-run tutorial sequence. Activate sets InProgress and shows the first dialog. When
 * that dialog hides, the first map box's status is updated, and after one second a shadow is
 * placed over that box and the second dialog is shown. When the shadow's callback fires, the
 * shadow is removed and the box's level is loaded. Finish only clears InProgress.
 */
using com.fenvito.blackbox.Core;
using com.fenvito.blackbox.Gameplay.UI.Dialogs;
using com.fenvito.blackbox.Utils;
using UnityEngine;

namespace com.fenvito.blackbox.Gameplay.Tutorial
{
    public class FueTutorialController : MonoSingleton<FueTutorialController>
    {
        public bool InProgress { get; private set; }

        public MapBox FirstMapBox;
        public RectTransform ShadowRoot;

        public void Activate()
        {
            InProgress = true;
            GenericDialogConfiguration config = DialogConfigurations.FueTutorialDialog1;
            // The rest of the sequence is deferred until the first dialog is hidden.
            config.OnHideAction = () =>
            {
                MonoSingleton<GameApplication>.Instance.Map.ProcessElementStatusChange(FirstMapBox);
                this.WaitForSeconds(1.0f, () =>
                {
                    CreateTutorialShadow(FirstMapBox.GetComponent<RectTransform>(), () =>
                    {
                        DestroyTutorialShadow();
                        FirstMapBox.LoadLevel();
                    });
                    DialogSystem.ShowGenericDialog(DialogConfigurations.FueTutorialDialog2, 0.0f, true);
                });
            };
            DialogSystem.ShowGenericDialog(config, 0.5f, true);
        }

        public void CreateTutorialShadow(RectTransform target, System.Action callback)
        {
            TutorialShadow.Create(target, ShadowRoot, callback, false);
        }

        public void DestroyTutorialShadow()
        {
            TutorialShadow.Destroy();
        }


        public void Finish()
        {
            InProgress = false;
        }

    }
}
