/*
 * Forwards camera control and readings to a Java CameraMonitor that is built on first use.
 * Disposing deactivates the camera before releasing the Java object.
 */
using UnityEngine;

using com.fenvito.blackbox.Utils;

namespace com.fenvito.blackbox.PlatformToolkit.Android
{	
	public class AndroidCameraMonitor : AndroidContextualObject, ICameraMonitor
	{
		protected override string ClassName => "com.fenvito.systemutils.CameraMonitor";
		
		/// <summary>
		/// True selects the front camera; false, the default, selects the back camera.
		/// </summary>
		public void ActivateCamera(bool facing = false)
		{
			if (facing)
			{
				Instance.Call("activateFrontCamera");
			}
			else
			{
				Instance.Call("activateBackCamera");
			}
		}

		public void DeactivateCamera()
		{
			Instance.Call("deactivateCamera");
		}

		public float GetExposureValue()
		{
			return Instance.Call<float>("getExposureValue");
		}

		public float GetBrightness()
		{
			return Instance.Call<float>("getBrightness");
		}

		public void LockAutoExposure()
		{
			Instance.Call("lockAutoExposure");
		}

		public override void Dispose()
		{
			// This goes through Instance, so disposing an unused monitor first creates the Java
			// object.
			DeactivateCamera();

			base.Dispose();
		}
	}
}
