/*
 * Provides a lazily created Java object for Android wrappers and uses it to read device sensors.
 * AndroidContextualObject builds that object the first time Instance is read, by passing the
 * current Unity activity to the constructor of the class named by ClassName. It then reuses the
 * object until Dispose. AndroidEnvironmentMonitor forwards each sensor query to its Java
 * EnvironmentMonitor and converts returned float arrays with ToVector3.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using com.fenvito.blackbox.Utils;

namespace com.fenvito.blackbox.PlatformToolkit.Android
{
	public abstract class AndroidContextualObject : IDisposable
	{
		private AndroidJavaObject _instance;
		
		protected abstract string ClassName { get; }
		
		protected AndroidJavaObject Instance 
		{
			get
			{
				if (_instance == null)
				{
					// The UnityPlayer class and activity handles are disposed right after
					// construction. Only the new object is kept.
					using (AndroidJavaClass unityPlayer = new AndroidJavaClass ("com.unity3d.player.UnityPlayer"))
					{
		                using (AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject> ("currentActivity"))
							_instance = new AndroidJavaObject(ClassName, currentActivity);
					}
				}

				return _instance;
			}
		}

		public virtual void Dispose()
		{
			// Does nothing if Instance was never read.
			_instance?.Dispose();
		}
	}

	public class AndroidEnvironmentMonitor : AndroidContextualObject, IEnvironmentMonitor
	{
		protected override string ClassName => "com.fenvito.systemutils.EnvironmentMonitor";
		
		/// <summary>
		/// Turns the Sensor enum into the integer codes that the Java IsSensorPresent call takes. A
		/// Sensor missing from this map makes IsSensorPresent throw KeyNotFoundException.
		/// </summary>
		private static readonly Dictionary<Sensor, int> SensorsMap = new Dictionary<Sensor, int>
		{
			{ Sensor.Light, 5 },
			{ Sensor.Proximity, 8 },
			{ Sensor.MagneticField, 2 },
		};
		
		public float GetLightIntensity()
		{
			return Instance.Call<float>("GetLightIntensity");
		}
		
		public float GetProximity()
		{
			return Instance.Call<float>("GetProximity");
		}

		public float GetStepsCount()
		{
			return Instance.Call<float>("GetStepsCount");
		}

		public Vector3 GetOrientation()
		{
			return Instance.Call<float[]>("GetOrientation").ToVector3();
		}

		public float[] GetExposure()
		{
			return new float[3];
		}

		public Vector3 GetGravity()
		{
			return Instance.Call<float[]>("GetGravity").ToVector3();
		}

		public Vector3 GetLinearAcceleration()
		{
			return Instance.Call<float[]>("GetLinearAcceleration").ToVector3();
		}

		public Vector3 GetAcceleration()
		{
			return Instance.Call<float[]>("GetAcceleration").ToVector3();
		}

		public Vector3 GetRotationRate()
		{
			return Instance.Call<float[]>("GetRotationRate").ToVector3();
		}

		public Vector3 GetRotationVector()
		{
			return Instance.Call<float[]>("GetRotationVector").ToVector3();
		}
		
		public bool IsSensorPresent(Sensor sensor)
		{
			return Instance.Call<bool>("IsSensorPresent", SensorsMap[sensor]);
		}
	}
}
