using UnityEngine;

using com.fenvito.blackbox.Utils;

namespace com.fenvito.blackbox.PlatformToolkit.Android
{
    /// <summary>
    /// Uses only static Java methods, so it holds no instance. Every call creates a new
    /// AndroidJavaClass and never disposes it.
    /// </summary>
    public class AndroidCallsMonitor : ICallsMonitor
    {
        private static AndroidJavaClass GetClass()
        {
            return new AndroidJavaClass("com.fenvito.systemutils.CallsMonitor");
        }
        
        public void Initialize()
        {
            // Must run before the call state queries.
            GetClass().CallStatic("initialize");
        }

        public bool IsAcceptedIncomingCall()
        {
            return GetClass().CallStatic<bool>("isAcceptedIncomingCall");
        }

        public bool IsRejectedIncomingCall()
        {
            return GetClass().CallStatic<bool>("isRejectedIncomingCall");
        }

        public virtual void Dispose()
        {
        
        }
    }
}
