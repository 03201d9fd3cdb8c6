using UnityEngine;

using com.fenvito.blackbox.Utils;

namespace com.fenvito.blackbox.PlatformToolkit.Android
{
    /// <summary>
    /// Uses only static Java methods, so it holds no instance. Every call creates a new
    /// AndroidJavaClass and disposes it after the call.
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
            using (var javaClass = GetClass())
                javaClass.CallStatic("initialize");
        }

        public bool IsAcceptedIncomingCall()
        {
            using (var javaClass = GetClass())
                return javaClass.CallStatic<bool>("isAcceptedIncomingCall");
        }

        public bool IsRejectedIncomingCall()
        {
            using (var javaClass = GetClass())
                return javaClass.CallStatic<bool>("isRejectedIncomingCall");
        }

        public virtual void Dispose()
        {
        
        }
    }
}
