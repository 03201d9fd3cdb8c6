/*
 * Reports whether the app was launched from a widget, using a serialized inspector toggle.
 */
using UnityEngine;

namespace com.fenvito.blackbox.PlatformToolkit.Dummies
{
    public class DummyLaunchMonitor : DummyPlatformTool, ILaunchMonitor
    {
        [SerializeField] private bool _isLaunchedFromWidget;

        public bool IsLaunchedFromWidget()
        {
            return _isLaunchedFromWidget;
        }
    }
}
