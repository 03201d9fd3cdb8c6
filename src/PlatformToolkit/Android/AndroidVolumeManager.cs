/*
 * Controls device volume through a native volume manager object. Get, raise, lower and headset
 * queries go straight to Java. AdjustVolume splits a stream value into its enum members and sends
 * one native call per member, translating stream and adjustment through fixed integer tables.
 */
using Framework.Enums;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace com.fenvito.blackbox.PlatformToolkit.Android
{
    public class AndroidVolumeManager : AndroidContextualObject, IVolumeManager
    {
        /// <summary>
        /// The integers here and in AdjustmentMap go to the native AdjustVolume unchanged.
        /// </summary>
        private static readonly Dictionary<SoundStreamType, int> StreamMap = new Dictionary<SoundStreamType, int>
        {
            { SoundStreamType.System, 1 },
            { SoundStreamType.Music, 3 },
        };

        private static readonly Dictionary<SoundAdjustmentType, int> AdjustmentMap = new Dictionary<SoundAdjustmentType, int>
        {
            { SoundAdjustmentType.Raise, 1 },
            { SoundAdjustmentType.Lower, -1 },
            { SoundAdjustmentType.Mute, -100},
            { SoundAdjustmentType.Unmute, 100},
        };

        /// <summary>
        /// Every SoundStreamType value, cached once so AdjustVolume does not query the enum on each
        /// call.
        /// </summary>
        private static readonly SoundStreamType[] SoundStreamTypes = System.Enum.GetValues(typeof(SoundStreamType)).Cast<SoundStreamType>().ToArray();

        protected override string ClassName => "com.fenvito.systemutils.VolumeManager";

        public float GetVolume()
        {
            return Instance.Call<float>("GetVolume");
        }

        public void RaiseVolume()
        {
            Instance.Call("RaiseVolume");
        }

        public void LowerVolume()
        {
            Instance.Call("LowerVolume");
        }

        public void AdjustVolume(SoundStreamType stream, SoundAdjustmentType adjustment)
        {
            // Each member that EnumUtils.HasFlag reports as set triggers one call and must have a
            // StreamMap entry; for example, a stream that combines System and Music, with Raise,
            // gives calls with (1, 1) and (3, 1).
            foreach(var soundStreamType in SoundStreamTypes)
            {
                if(EnumUtils.HasFlag(stream, soundStreamType))
                {
                    Instance.Call("AdjustVolume", StreamMap[soundStreamType], AdjustmentMap[adjustment]);
                }
            }
        }

        public bool IsHeadsetPlugged()
        {
            return Instance.Call<bool>("IsHeadsetPlugged");
        }
    }
}
