using UnityEngine;

namespace com.fenvito.blackbox.Framework.Extensions
{
	public static class CameraExtensions
	{
		/// <summary>
		/// Example: orthographicSize 5 on a 1920x1080 screen gives height 10 and width about 17.78.
		/// Depth spans the clip planes along world forward, and the camera's rotation is not
		/// applied.
		/// </summary>
		public static Bounds OrthographicBounds( this Camera camera )
		{
			var aspect = (float)Screen.width / Screen.height;
			var height = camera.orthographicSize * 2;
			var width = height * aspect;
			var size = new Vector3( width, height, camera.farClipPlane - camera.nearClipPlane );
			var center = camera.transform.position + Vector3.forward * ( camera.nearClipPlane + size.z / 2f );
			return new Bounds( center, size );
		}
	}
}
