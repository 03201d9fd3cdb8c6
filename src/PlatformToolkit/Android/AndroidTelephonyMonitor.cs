/*
 * Asks a native telephony monitor whether the device has cellular hardware and whether a SIM card
 * is available, and returns its booleans unchanged.
 */
using UnityEngine;

namespace com.fenvito.blackbox.PlatformToolkit.Android
{
    public class AndroidTelephonyMonitor : AndroidContextualObject, ITelephonyMonitor
    {
        protected override string ClassName => "com.fenvito.systemutils.TelephonyMonitor";

        public bool HasCellularCapabilities()
        {
            return Instance.Call<bool>("hasCellularCapabilities");
        }

        public bool IsSimCardAvailable()
        {
            return Instance.Call<bool>("isSimCardAvailable");
        }
    }
}
