/*
 * Bridges the permissions interface to a native Java permissions object reached through Instance.
 * Permission values become Android permission strings on the way out, and callback strings come
 * back through a reversed map. Listeners are wrapped in Java proxies whose callbacks go through
 * Dispatcher.Invoke before reaching C#. Registered listeners keep their proxy in a map so the same
 * proxy can be removed later, while per-request callbacks get a proxy used once.
 */
using Battlehub.Dispatcher;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace com.fenvito.blackbox.PlatformToolkit.Android
{
    public class AndroidPermissionsManager : AndroidContextualObject, IPermissionsManager
    {
        /// <summary>
        /// Java proxy for the native listener interface; Unity calls onPermissionGranted and
        /// onPermissionDenied by name, so those names must match the Java methods.
        /// </summary>
        private class AndroidPermissionRequestCallbackWrapper : AndroidJavaProxy
        {
            private readonly IPermissionRequestListener _listener;

            public AndroidPermissionRequestCallbackWrapper(IPermissionRequestListener listener)
                : base("com.fenvito.systemutils.PermissionRequestListener")
            {
                _listener = listener;
            }

            public void onPermissionGranted(string permission)
            {
                if (_listener != null)
                {
                    // GetPermission runs inside the lambda, so the string is translated when the
                    // dispatcher executes the action; an unmapped string throws
                    // KeyNotFoundException there.
                    Dispatcher.Invoke(() => _listener.OnPermissionGranted(GetPermission(permission)));
                }
            }

            public void onPermissionDenied(string permission)
            {
                if (_listener != null)
                {
                    Dispatcher.Invoke(() => _listener.OnPermissionDenied(GetPermission(permission)));
                }
            }
        }
        
        /// <summary>
        /// Every Permission passed to this class must appear here, or the lookups in
        /// IsPermissionGranted and RequestPermissions throw KeyNotFoundException.
        /// </summary>
        private static readonly Dictionary<Permission, string> PermissionsMap = new Dictionary<Permission, string>
        {
            { Permission.ReadExternalStorage, "android.permission.READ_EXTERNAL_STORAGE" },
            { Permission.WriteExternalStorage, "android.permission.WRITE_EXTERNAL_STORAGE" },
            { Permission.Camera, "android.permission.CAMERA" },
            { Permission.WifiState, "android.permission.ACCESS_WIFI_STATE" },
            { Permission.RecordAudio, "android.permission.RECORD_AUDIO" },
            { Permission.ReadContacts, "android.permission.READ_CONTACTS" },
            { Permission.ReadPhoneState, "android.permission.READ_PHONE_STATE" },
        };

        /// <summary>
        /// Built once from PermissionsMap with each string as the key; the strings must stay
        /// distinct, since ToDictionary throws on duplicate keys during static initialization.
        /// </summary>
        private static readonly Dictionary<string, Permission> PermissionsMapReversed =
            PermissionsMap.Keys.ToDictionary(k => PermissionsMap[k]);

        /// <summary>
        /// Keeps the proxy made for each listener, because native removal needs the same proxy
        /// instance that was added.
        /// </summary>
        private readonly Dictionary<IPermissionRequestListener, AndroidPermissionRequestCallbackWrapper> _listenersMap =
            new Dictionary<IPermissionRequestListener, AndroidPermissionRequestCallbackWrapper>();


        protected override string ClassName => "com.fenvito.systemutils.PermissionsManager";

        public bool IsPermissionGranted(Permission permission)
        {
            return Instance.Call<bool>("isPermissionGranted", PermissionsMap[permission]);
        }

        public void AddPermissionRequestListener(IPermissionRequestListener listener)
        {
            var callbackWrapper = new AndroidPermissionRequestCallbackWrapper(listener);
            // Indexer assignment, so adding the same listener again replaces its stored wrapper
            // instead of throwing.
            _listenersMap[listener] = callbackWrapper;
            Instance.Call("addPermissionRequestListener", callbackWrapper);
        }

        public void RemovePermissionRequestListener(IPermissionRequestListener listener)
        {
            AndroidPermissionRequestCallbackWrapper callbackWrapper;
            // Unknown listeners are ignored; the map entry is dropped before the native removal
            // call.
            if (_listenersMap.TryGetValue(listener, out callbackWrapper) && callbackWrapper != null)
            {
                _listenersMap.Remove(listener);
                Instance.Call("removePermissionRequestListener", callbackWrapper);
            }
        }

        public void RequestPermissions(Permission[] permissions)
        {
            RequestPermissions(permissions, null);
        }

        public void RequestPermissions(Permission[] permissions, IPermissionRequestListener callback)
        {
            var nativePermissions = permissions.Select(p => PermissionsMap[p]).ToArray();
            if (callback == null)
            {
                Instance.Call("requestPermissions", nativePermissions);
            }
            else
            {
                // This wrapper is not kept in _listenersMap, so it serves only this request and
                // cannot be removed later.
                Instance.Call("requestPermissions", nativePermissions, 
                    new AndroidPermissionRequestCallbackWrapper(callback));
            }
        }
        
        private static Permission GetPermission(string permission)
        {
            return PermissionsMapReversed[permission];
        }
    }
}
