/*
 * Exposes camera brightness and exposure as public fields that other code or the inspector sets.
 */
namespace com.fenvito.blackbox.PlatformToolkit.Dummies
{
    public class DummyCameraMonitor : DummyPlatformTool, ICameraMonitor
    {
        public float Brightness;
        public float Exposure;
        
        public void ActivateCamera(bool facing = false)
        {
            // Activation resets both readings to zero whatever the facing argument, so values set
            // earlier are lost.
            Exposure = 0f;
            Brightness = 0f;
        }

        public void DeactivateCamera()
        {
        }

        public float GetExposureValue()
        {
            return Exposure;
        }

        public float GetBrightness()
        {
            return Brightness;
        }

        public void LockAutoExposure()
        {
        }
    }   
}
