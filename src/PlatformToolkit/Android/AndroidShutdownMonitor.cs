/*
 * Forwards receiver registration and a shutdown callback to a native monitor object.
 */
using System;
using UnityEngine;

namespace com.fenvito.blackbox.PlatformToolkit.Android
{
    public class AndroidShutdownMonitor : AndroidContextualObject, IShutdownMonitor
    {
        protected override string ClassName => "com.fenvito.systemutils.ShutdownMonitor";

        public void RegisterReceiver()
        {
            Instance.Call("RegisterReceiver");
        }

        public void UnregisterReceiver()
        {
            Instance.Call("UnregisterReceiver");
        }

        public void SetCallback(Action callback)
        {
            // callback.Invoke goes straight into the runnable, so the action runs wherever the
            // native side executes it, with no pass through the dispatcher.
            Instance.Call("SetCallback", new AndroidJavaRunnable(callback.Invoke));
        }
    }
}
