namespace com.fenvito.blackbox.PlatformToolkit
{
    public interface IBatteryMonitor : IPlatformTool
    {
        /// <summary>
        /// Charge level from 0 to 1.
        /// </summary>
        float GetChargeLevel();

        bool IsCharging();

        bool IsFullyCharged();
    }
}
