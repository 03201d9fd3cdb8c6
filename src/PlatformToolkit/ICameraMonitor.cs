/*
 * Switches a camera on or off and reads its brightness.
 */
namespace com.fenvito.blackbox.PlatformToolkit
{
    public interface ICameraMonitor : IPlatformTool
    {
        void ActivateCamera(bool facing = false);

        void DeactivateCamera();

        float GetBrightness();
    }
}
