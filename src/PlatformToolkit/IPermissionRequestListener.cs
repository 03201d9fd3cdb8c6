/*
 * Callbacks for a permission request: one for granted, one for denied.
 */
namespace com.fenvito.blackbox.PlatformToolkit
{
    public interface IPermissionRequestListener
    {
        void OnPermissionGranted(Permission permission);

        void OnPermissionDenied(Permission permission);
    }
}
