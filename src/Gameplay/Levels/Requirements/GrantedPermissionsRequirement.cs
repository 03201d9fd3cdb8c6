/*
 * Is satisfied when the platform permissions manager reports the permission as granted. A single
 * static manager, created when the type initializes, is shared by all instances.
 */
using com.fenvito.blackbox.PlatformToolkit;

namespace com.fenvito.blackbox.Gameplay.Levels.Requirements
{
    public class GrantedPermissionsRequirement : IRequirement
    {
        private static readonly IPermissionsManager PermissionsManager =
            PlatformTools.Create<IPermissionsManager>();

        private readonly Permission _permission;


        public GrantedPermissionsRequirement(Permission permission)
        {
            _permission = permission;
        }

        public bool IsSatisfied()
        {
            return PermissionsManager.IsPermissionGranted(_permission);
        }
    }
}
