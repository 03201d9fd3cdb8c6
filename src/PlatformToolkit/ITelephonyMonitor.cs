/*
 * Interface asking whether the device can use cellular networks and has a SIM card.
 */
namespace com.fenvito.blackbox.PlatformToolkit
{
    public interface ITelephonyMonitor : IPlatformTool
    {
        bool HasCellularCapabilities();

        bool IsSimCardAvailable();
    }
}
