namespace com.fenvito.blackbox.PlatformToolkit
{
    public interface IPermissionsManager : IPlatformTool
    {
        bool IsPermissionGranted(Permission permission);

        /// <summary>
        /// The listener hears the results of every later request.
        /// </summary>
        void AddPermissionRequestListener(IPermissionRequestListener listener);

        void RequestPermissions(Permission[] permissions);
    }
}
