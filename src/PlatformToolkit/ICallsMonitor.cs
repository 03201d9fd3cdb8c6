/*
 * Platform tool that reports whether an incoming call was accepted or rejected.
 */
namespace com.fenvito.blackbox.PlatformToolkit
{
    public interface ICallsMonitor : IPlatformTool
    {
        void Initialize();

        bool IsAcceptedIncomingCall();

        bool IsRejectedIncomingCall();
    }
}
