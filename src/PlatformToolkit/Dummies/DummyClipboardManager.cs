/*
 * Returns the text held in the public ClippedString field, which is null until assigned.
 */
namespace com.fenvito.blackbox.PlatformToolkit.Dummies
{
    public class DummyClipboardManager : DummyPlatformTool, IClipboardManager
    {
        public string ClippedString;
        
        public string GetClippedText()
        {
            return ClippedString;
        }
    }
}
