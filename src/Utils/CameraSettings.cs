/*
 * Holds a shared reference resolution of 1080 wide by 1920 tall. It is a public static field, so
 * any code can change it.
 */
namespace com.fenvito.blackbox.Utils
{
    using UnityEngine;
    
    public class CameraSettings
    {
        public static Vector2 ReferenceResolution = new Vector2(1080, 1920);
    }
}
