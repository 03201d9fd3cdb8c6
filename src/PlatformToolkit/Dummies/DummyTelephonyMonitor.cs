/*
 * Answers cellular-capability and SIM-availability queries from two serialized toggles set in the
 * inspector.
 */
using UnityEngine;

namespace com.fenvito.blackbox.PlatformToolkit.Dummies
{
    public class DummyTelephonyMonitor : DummyPlatformTool, ITelephonyMonitor
    {
        [SerializeField]
        private bool _hasCellularCapabilities;
        
        [SerializeField]
        private bool _isSimCardAvailable;
        
        public bool HasCellularCapabilities()
        {
            return _hasCellularCapabilities;
        }

        public bool IsSimCardAvailable()
        {
            return _isSimCardAvailable;
        }
    }
}
