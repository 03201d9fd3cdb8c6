/*
 * Keeps the shutdown callback it is given; receiver registration and unregistration do nothing.
 */
using System;

namespace com.fenvito.blackbox.PlatformToolkit.Dummies
{
    public class DummyShutdownMonitor : DummyPlatformTool, IShutdownMonitor
    {
        private Action _callback;

        public void RegisterReceiver()
        {
        }

        public void UnregisterReceiver()
        {
        }

        public void SetCallback(Action callback)
        {
            _callback = callback;
        }
    }
}
