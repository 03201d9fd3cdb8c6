/*
 * Map blocker for sharing. A click checks the requirements in order: it shows the share dialog
 * while achievements are outstanding, then a permission request dialog while permissions are
 * missing. Once both are met, it sends a Facebook game request.
 */
using com.fenvito.blackbox.Gameplay.Socials;
using com.fenvito.blackbox.Gameplay.UI.Dialogs;

namespace com.fenvito.blackbox.Gameplay.Maps.Blockers
{
    public class ShareAppBlocker : MapBlocker
    {
        protected override void ProcessClick()
        {
            if (!UnlockReqHandler.IsAchievementsSatisfied())
            {
                DialogSystem.ShowGenericDialog(DialogConfigurations.Share, 0f);
                
            }
            else if (!UnlockReqHandler.IsPermissionsSatisfied())
            {
                var dialogConfig = DialogConfigurations.CreatePermissionsRequest(UnlockReqHandler);
                
                DialogSystem.ShowGenericDialog(dialogConfig, 0f);
                
            }
            else
            {
                FacebookConnector.GameRequest(DialogConfigurations.ShareText, DialogConfigurations.ShareSubject,
                    success =>
                    {
                        // Only a successful request shows the no-reward thanks dialog; a failure
                        // shows nothing.
                        if (success)
                        {
                            DialogSystem.ShowGenericDialog(DialogConfigurations.CreateThanksForSharingNoRewardDialog(), 0f);
                        }
                    });
            }
        }
    }
}
