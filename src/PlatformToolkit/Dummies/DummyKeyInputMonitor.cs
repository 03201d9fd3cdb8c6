/*
 * Treats exactly one key, CurrentlyPressedKey, as held, so IsKeyDown is true only for that key.
 */
namespace com.fenvito.blackbox.PlatformToolkit.Dummies
{
    public class DummyKeyInputMonitor : DummyPlatformTool, IKeyInputMonitor
    {
        public KeyInputType CurrentlyPressedKey;

        public bool IsKeyDown(KeyInputType key)
        {
            return CurrentlyPressedKey == key;
        }
    }
}
