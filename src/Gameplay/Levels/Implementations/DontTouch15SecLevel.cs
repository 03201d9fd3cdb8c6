/*
 * Completes when the player leaves a dialog alone for 15 seconds. After loading, the level shows a
 * dialog whose buttons all set _dialogTriggered, and Update counts time only while the level is
 * loaded and no button has been pressed. Once a button is pressed, the challenge stays incomplete
 * for the rest of the level. At 15 s the dialog is hidden and the challenge is marked complete.
 */
using com.fenvito.blackbox.Gameplay.UI.Dialogs;
using Facebook.Unity;
using UnityEngine;

namespace com.fenvito.blackbox.Gameplay.Levels.Implementations
{
    public class DontTouch15SecLevel : LevelBase
    {
        private const float RequiredTime = 15f;

        private bool _challengeCompleted;
        private bool _levelLoaded;
        private bool _dialogTriggered;
        private float _elapsedTime;
        private GenericDialog _dialog;

        protected override void Awake()
        {
            base.Awake();

            AddChallengeProcessor(() => _challengeCompleted);
        }

        public override void OnLoadingFinished()
        {
            base.OnLoadingFinished();
            
            GenericDialogConfiguration settings = DialogConfigurations.DontTouch15SecLevelDialog;
            for (int i = 0; i < settings.Buttons.Length; i++)
            {
                // Every button gets the same action, so pressing any one of them ends the chance
                // to complete.
                settings.Buttons[i].Action = () =>
                {
                    _dialogTriggered = true;
                };
            }
            
            _dialog = DialogSystem.ShowGenericDialog(settings, 0f, true);

            _levelLoaded = true;
        }

        protected override void Update()
        {
            base.Update();

            if (!_levelLoaded || _dialogTriggered)
            {
                _challengeCompleted = false;
                return;
            }

            if (_elapsedTime >= RequiredTime)
            {
                if (_dialog != null)
                {
                    _dialog.Hide();
                    _dialog = null;
                }

                _challengeCompleted = true;
            }
            else
            {
                _elapsedTime += Time.deltaTime;
            }
        }
    }
}
