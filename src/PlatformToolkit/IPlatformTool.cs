using System;

namespace com.fenvito.blackbox.PlatformToolkit
{
    /// <summary>
    /// Base of every platform tool. Dispose releases the native helper or the dummy object.
    /// </summary>
    public interface IPlatformTool : IDisposable
    {
    }
}
