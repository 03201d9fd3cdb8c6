/*
 * Completes the level's single challenge once the launch monitor reports a launch from a widget;
 * LevelBase polls this every LateUpdate.
 */
using com.fenvito.blackbox.PlatformToolkit;
using UnityEngine;

namespace com.fenvito.blackbox.Gameplay.Levels.Implementations
{
    class WidgetLaunchLevel : LevelBase
    {
        private ILaunchMonitor _launchMonitor;

        protected override void Awake()
        {
            base.Awake();
            _launchMonitor = PlatformTools.Create<ILaunchMonitor>();

            AddChallengeProcessor(() => _launchMonitor.IsLaunchedFromWidget());
        }
    }
}
