/*
 * Starts and stops a native sound meter and reads its current amplitude.
 */
using UnityEngine;

namespace com.fenvito.blackbox.PlatformToolkit.Android
{
    public class AndroidSoundMeter : AndroidContextualObject, ISoundMeter
    {
        protected override string ClassName => "com.fenvito.systemutils.SoundMeter";

        public void StartListening()
        {
            Instance.Call("start");
        }

        public void StopListening()
        {
            Instance.Call("stop");
        }

        public float GetAmplitude()
        {
            // The native call returns a double, which is narrowed to float for the interface.
            return (float)Instance.Call<double>("getAmplitude");
        }
    }
}
