/*
 * Serves environment sensor readings from public inspector fields: light, proximity, a horizontal
 * orientation angle, and a list of which sensors exist. Readings with no backing field throw
 * NotSupportedException, so callers may ask only for light, proximity, orientation and sensor
 * presence.
 */
using System.Linq;
using UnityEngine;

namespace com.fenvito.blackbox.PlatformToolkit.Dummies
{
    public class DummyEnvironmentMonitor : DummyPlatformTool, IEnvironmentMonitor
    {
        /// <summary>
        /// The Range attributes bound the inspector sliders only; values assigned from code are
        /// returned unchecked.
        /// </summary>
        [Range(0.0f, 120000.0f)] public float LightIntensity;

        [Range(-180.0f, 180.0f)] public float HorizontalOrientation = 90.0f;

        [Range(0.0f, 100.0f)] public float Proximity = 10.0f;

        public DummySensorData[] Sensors = new DummySensorData[]
        {
            new DummySensorData() { Sensor = Sensor.Light, Exist = true },
            new DummySensorData() { Sensor = Sensor.Proximity, Exist = true }
        };

        public float GetLightIntensity()
        {
            return LightIntensity;
        }

        public float GetProximity()
        {
            return Proximity;
        }

        public float GetStepsCount()
        {
            throw new System.NotSupportedException();
        }

        public Vector3 GetGravity()
        {
            throw new System.NotSupportedException();
        }

        public float[] GetExposure()
        {
            throw new System.NotSupportedException();
        }

        public Vector3 GetOrientation()
        {
            // Degrees are converted to radians in the x component; the default of 90 gives about
            // 1.5708, and y and z are always 0.
            return new Vector3(HorizontalOrientation * Mathf.Deg2Rad, 0, 0);
        }

        public Vector3 GetLinearAcceleration()
        {
            throw new System.NotSupportedException();
        }

        public Vector3 GetAcceleration()
        {
            throw new System.NotSupportedException();
        }

        public Vector3 GetRotationRate()
        {
            throw new System.NotSupportedException();
        }

        public Vector3 GetRotationVector()
        {
            throw new System.NotSupportedException();
        }

        public bool IsSensorPresent(Sensor sensor)
        {
            // The first entry with a matching Sensor decides; a sensor missing from the list
            // counts as absent.
            var sensorData = Sensors.FirstOrDefault(sd => sd.Sensor == sensor);
            return sensorData != null && sensorData.Exist;
        }

        [System.Serializable]
        public class DummySensorData
        {
            public Sensor Sensor;

            public bool Exist;
        }
    }
}
