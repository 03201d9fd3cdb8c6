using UnityEngine;

namespace com.fenvito.blackbox.PlatformToolkit
{
    public interface IEnvironmentMonitor : IPlatformTool
    {
        /// <summary>
        /// Ambient light in lux.
        /// </summary>
        float GetLightIntensity();

        float GetProximity();

        /// <summary>
        /// Orientation angles in radians.
        /// </summary>
        Vector3 GetOrientation();

        Vector3 GetAcceleration();

        bool IsSensorPresent(Sensor sensor);
    }
}
