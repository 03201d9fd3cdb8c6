/*
 * Simulates permission requests by showing a generic dialog that lists the requested permissions
 * with Deny and Allow buttons. Granted permissions go into a public list that IsPermissionGranted
 * checks. Pressing a button reports each permission, in array order, to the optional per-request
 * callback and then to every registered listener.
 */
using com.fenvito.blackbox.Gameplay.UI.Dialogs;
using System.Collections.Generic;
using System.Linq;

namespace com.fenvito.blackbox.PlatformToolkit.Dummies
{
    public class DummyPermissionsManager : DummyPlatformTool, IPermissionsManager
    {
        private readonly List<IPermissionRequestListener> _listeners = new List<IPermissionRequestListener>();

        /// <summary>
        /// Only Allow adds to this list; Deny removes nothing, and repeated grants add duplicates,
        /// which Contains tolerates.
        /// </summary>
        public List<Permission> GrantedPermissions = new List<Permission>();
        
        public bool IsPermissionGranted(Permission permission)
        {
            return GrantedPermissions.Contains(permission);
        }

        public void AddPermissionRequestListener(IPermissionRequestListener listener)
        {
            _listeners.Add(listener);
        }

        public void RemovePermissionRequestListener(IPermissionRequestListener listener)
        {
            _listeners.Remove(listener);
        }

        public void RequestPermissions(Permission[] permissions)
        {
            RequestPermissions(permissions, null);
        }

        public void RequestPermissions(Permission[] permissions, IPermissionRequestListener callback)
        {
            // The message joins permission names with commas, so Camera and RecordAudio give
            // "Camera, RecordAudio"; Aggregate has no seed, so an empty permissions array throws
            // before the dialog is shown.
            Gameplay.UI.Dialogs.DialogSystem.ShowGenericDialog(new GenericDialogConfiguration()
            {
                Title = "Permission Request",
                Message = permissions.Select(p => p.ToString()).Aggregate((p1, p2) => $"{p1}, {p2}"),
                Buttons = new ButtonConfiguration[]
                {
                    new ButtonConfiguration()
                    {
                        Label = "Deny",
                        Action = () =>
                        {
                            // For each permission the per-request callback is told first, then
                            // each listener; a null callback is skipped.
                            foreach (var permission in permissions)
                            {
                                callback?.OnPermissionDenied(permission);
                                foreach (var listener in _listeners)
                                {
                                    listener.OnPermissionDenied(permission);
                                }
                            }
                        }
                    },
                    new ButtonConfiguration()
                    {
                        Label = "Allow",
                        Action = () =>
                        {
                            // Permissions are recorded before any notification, so a callback that
                            // checks IsPermissionGranted already sees them granted.
                            GrantedPermissions.AddRange(permissions);
                            foreach (var permission in permissions)
                            {
                                callback?.OnPermissionGranted(permission);
                                foreach (var listener in _listeners)
                                {
                                    listener.OnPermissionGranted(permission);
                                }
                            }
                        }
                    },
                }
            });
        }
    }
}
