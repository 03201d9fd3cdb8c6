/*
 * Map blocker for the rate-us link. Until its requirements are satisfied, a click shows the rate
 * dialog, whose first button dispatches RateCompleted and then opens the link. Once the
 * requirements are met, a click opens the link directly.
 */
using com.fenvito.blackbox.Framework.Core;
using com.fenvito.blackbox.Framework.Events;
using com.fenvito.blackbox.Gameplay.Events;
using com.fenvito.blackbox.Gameplay.UI.Dialogs;
using UnityEngine;

namespace com.fenvito.blackbox.Gameplay.Maps.Blockers
{
    public class RateUsBlocker : MapBlocker
    {
        protected override void ProcessClick()
        {
            if (!UnlockReqHandler.IsRequirementsSatisfied())
            {
                var config = DialogConfigurations.RateUs;
                
                config.Buttons[0].Action = () =>
                {
                    EventSystem.Dispatch<RateCompleted>();
                    Application.OpenURL(ScriptableSingleton<LinksKeeper>.Instance.RateUsLink);
                };

                DialogSystem.ShowGenericDialog(config, 0f);
            }
            else
            {
                Application.OpenURL(ScriptableSingleton<LinksKeeper>.Instance.RateUsLink);
            }
        }
    }
}
