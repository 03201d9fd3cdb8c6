/*
 * Reports battery state from serialized fields set in the inspector, without reading hardware.
 */
using UnityEngine;

namespace com.fenvito.blackbox.PlatformToolkit.Dummies
{
    public class DummyBatteryMonitor : DummyPlatformTool, IBatteryMonitor
    {
        [SerializeField]
        private float _chargeLevel;

        [SerializeField]
        private bool _isCharging;

        public float GetChargeLevel()
        {
            return Mathf.Clamp01(_chargeLevel);
        }

        public bool IsCharging()
        {
            return _isCharging;
        }

        public bool IsFullyCharged()
        {
            // Uses the clamped level, so a stored value of 1.3 counts as fully charged.
            return GetChargeLevel() >= 1f;
        }
    }
}
