/*
 * Interface telling whether the app was launched from a widget.
 */
namespace com.fenvito.blackbox.PlatformToolkit
{
    public interface ILaunchMonitor : IPlatformTool
    {
        bool IsLaunchedFromWidget();
    }
}
