/*
 * Reacts to every ChallengeCompleted event and posts the completed challenge count as a score
 * through FacebookConnector. When exactly six challenges are complete, it shows the light-pulse
 * tutorial dialog once, guarded by a flag in TutorialDialogsDataKeeper. Initialize must be called
 * to subscribe.
 */
using com.fenvito.blackbox.Framework.Events;
using com.fenvito.blackbox.Gameplay.Achievements;
using com.fenvito.blackbox.Gameplay.Events;
using com.fenvito.blackbox.Gameplay.Socials;
using com.fenvito.blackbox.Gameplay.Tutorial;
using com.fenvito.blackbox.Gameplay.UI.Dialogs;
using com.fenvito.blackbox.Localization;

namespace com.fenvito.blackbox.Gameplay.Observers
{
	public class ChallengeCompletionObserver
	{
		public static void Initialize()
		{
			EventSystem.Subscribe<ChallengeCompleted>(OnChallengeComplete);
		}

		private static void OnChallengeComplete(IEvent challengeCompleted)
		{
			var boxesComplete = Game.DataKeeper.Data.GetCompletedChallengesCount();

			// Equality rather than a range, so the dialog is considered only on the completion
			// that makes the count six.
			if (boxesComplete == 6)
			{
				if (TutorialDialogsDataKeeper.LightsOnStatus() == false)
				{
					TutorialDialogsDataKeeper.SetLightsOnStatus(true);
					var dialogConfig = new GenericDialogConfiguration()
					{
						Message = LocalizationManager.Instance.GetString("Tutorial.LightPulse")
					};

					DialogSystem.ShowGenericDialog(dialogConfig, 0.5f, true);	
				}
			}
			
			FacebookConnector.PostScore(boxesComplete.ToString());
		}
	}
}
