/*
 * Forwards start, stop and callback registration to a native screenshot monitor object. The
 * callback is wrapped in a Java runnable that passes each notification through Dispatcher.Invoke
 * before calling the C# action.
 */
using Battlehub.Dispatcher;
using UnityEngine;

namespace com.fenvito.blackbox.PlatformToolkit.Android
{
    public class AndroidScreenshotMonitor : AndroidContextualObject, IScreenshotMonitor
    {
        protected override string ClassName => "com.fenvito.systemutils.ScreenshotMonitor";

        public void StartListening()
        {
            Instance.Call("start");
        }

        public void StopListening()
        {
            Instance.Call("stop");
        }

        public void SetCallback(System.Action callback)
        {
            Instance.Call("setCallback", new AndroidJavaRunnable(() => Dispatcher.Invoke(callback)));
        }
    }
}
