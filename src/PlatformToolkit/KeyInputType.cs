/*
 * The keys that IKeyInputMonitor.IsKeyDown can be asked about.
 */
namespace com.fenvito.blackbox.PlatformToolkit
{
    public enum KeyInputType
    {
        VolumeUp,
        VolumeDown,
        Power,
    }
}
