/*
 * Interface reading screen brightness and whether Bluetooth, Wi-Fi, mobile data and flight mode
 * are on.
 */
namespace com.fenvito.blackbox.PlatformToolkit
{
    public interface ISettingsMonitor : IPlatformTool
    {
        float GetScreenBrightness();

        bool IsBluetoothEnabled();

        bool IsWifiEnabled();

        bool IsMobileDataEnabled();

        bool IsFlightModeEnabled();
    }
}
