/*
 * Interface asking whether the contacts hold a given name and number.
 */
namespace com.fenvito.blackbox.PlatformToolkit
{
    public interface IContactsMonitor : IPlatformTool
    {
        bool HasContact(string name, string phoneNumber);
    }
}
