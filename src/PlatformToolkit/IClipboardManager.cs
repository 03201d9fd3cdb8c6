/*
 * Interface for reading the text currently on the clipboard.
 */
namespace com.fenvito.blackbox.PlatformToolkit
{
    public interface IClipboardManager : IPlatformTool
    {
        string GetClippedText();
    }
}
