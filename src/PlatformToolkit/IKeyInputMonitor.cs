/*
 * Interface reporting whether a volume or power key is down.
 */
namespace com.fenvito.blackbox.PlatformToolkit
{
    public interface IKeyInputMonitor : IPlatformTool
    {
        bool IsKeyDown(KeyInputType key);
    }
}
