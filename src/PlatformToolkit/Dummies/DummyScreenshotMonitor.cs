/*
 * Lets a screenshot event be fired by ticking TakeScreenshot in the inspector; the next Update
 * invokes the stored callback once and clears the flag.
 */
using com.fenvito.blackbox.Utils;
using UnityEngine;

namespace com.fenvito.blackbox.PlatformToolkit.Dummies
{
    public class DummyScreenshotMonitor : DummyPlatformTool, IScreenshotMonitor
    {
        public bool TakeScreenshot;
        
        public void StartListening()
        {
        }

        public void StopListening()
        {
        }

        public void SetCallback(System.Action callback)
        {
            // Assignment replaces any earlier callback instead of adding to the event.
            Callback = callback;
        }

        private event System.Action Callback;

        private void Update()
        {
            if(TakeScreenshot)
            {
                Callback.SafeInvoke();
                TakeScreenshot = false;
            }
        }
    }
}
