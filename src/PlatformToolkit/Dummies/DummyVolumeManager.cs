/*
 * Holds a volume level and headset state in public fields; AdjustVolume does nothing.
 */
using UnityEngine;

namespace com.fenvito.blackbox.PlatformToolkit.Dummies
{
    public class DummyVolumeManager : DummyPlatformTool, IVolumeManager
    {
        [Range(0f, 1f)]
        public float Volume;
        
        public bool HeadphonesPluggedIn;
        
        public float GetVolume()
        {
            return Volume;
        }

        public void RaiseVolume()
        {
            // Steps of 0.1 are clamped to 0–1, so 0.95 raises to 1 and 0.05 lowers to 0.
            Volume = Mathf.Clamp01(Volume + 0.1f);
        }

        public void LowerVolume()
        {
            Volume = Mathf.Clamp01(Volume - 0.1f);
        }

        public void AdjustVolume(SoundStreamType stream, SoundAdjustmentType adjustment)
        {
        }

        public bool IsHeadsetPlugged()
        {
            return HeadphonesPluggedIn;
        }
    }
}
