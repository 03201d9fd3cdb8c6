/*
 * Generic factory that builds a platform tool through its parameterless constructor.
 */
namespace com.fenvito.blackbox.PlatformToolkit.Android
{
    public class AndroidPlatformTool
    {
        public static IPlatformTool Create<T>()
            where T : IPlatformTool, new()
        {
            return new T();
        }
    }
}
