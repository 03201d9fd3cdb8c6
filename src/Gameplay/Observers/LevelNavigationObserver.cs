/*
 * Listens for LevelOpened events and keeps the ids of the last five opened levels in a static
 * queue. After the initial tutorial is done, it also shows the "without touching" tutorial dialog
 * once. Nothing is recorded until Initialize subscribes, and the state is shared through static
 * fields.
 */
using System.Collections.Generic;
using com.fenvito.blackbox.Framework.Events;
using com.fenvito.blackbox.Gameplay.Events;
using com.fenvito.blackbox.Gameplay.Tutorial;
using com.fenvito.blackbox.Gameplay.UI.Dialogs;
using com.fenvito.blackbox.Localization;

namespace com.fenvito.blackbox.Gameplay.Observers
{
    public class LevelNavigationObserver
    {
        private const int Capacity = 5;
        private static readonly Queue<int> LastOpenedLevels = new Queue<int>(Capacity);

        public static void Initialize()
        {
            EventSystem.Subscribe<LevelOpened>(OnLevelOpen);
        }

        public static int[] GetLastOpenedLevels()
        {
            // Returns a copy, oldest first.
            return LastOpenedLevels.ToArray();
        }

        private static void OnLevelOpen(IEvent e)
        {
            var levelOpened = e as LevelOpened;
            if (levelOpened != null)
            {
                // Drops the oldest id once five are held. For example, after opening levels 1 to 6
                // the queue holds 2, 3, 4, 5, 6.
                if (LastOpenedLevels.Count >= Capacity)
                {
                    LastOpenedLevels.Dequeue();
                }
                LastOpenedLevels.Enqueue(levelOpened.LevelId);
            }
            
            // This check runs even when the event is not a LevelOpened, and never while the FUE
            // tutorial is in progress.
            if (Game.DataKeeper.Data.InitialTutorialComplete 
                && FueTutorialController.Instance.InProgress == false 
                && TutorialDialogsDataKeeper.LevelOpenedStatus() == false)
            {
                TutorialDialogsDataKeeper.SetLevelOpenedStatus(true);
                var dialogConfig = new GenericDialogConfiguration()
                {
                    Message = LocalizationManager.Instance.GetString("Tutorial.WithoutTouching")
                };

                DialogSystem.ShowGenericDialog(dialogConfig, 0f, true);	
            }
        }
    }
}
