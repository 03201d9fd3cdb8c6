using System;

namespace com.fenvito.blackbox.PlatformToolkit
{
    public interface IShutdownMonitor : IPlatformTool
    {
        void RegisterReceiver();

        void UnregisterReceiver();

        /// <summary>
        /// Called when the device is shutting down.
        /// </summary>
        void SetCallback(Action callback);
    }
}
