/*
 * Answers battery queries by calling a Java BatteryMonitor object, created with the current
 * activity on first use, and returns its results unchanged.
 */
using UnityEngine;

using com.fenvito.blackbox.Utils;

namespace com.fenvito.blackbox.PlatformToolkit.Android
{
    public class AndroidBatteryMonitor : AndroidContextualObject, IBatteryMonitor
    {
        protected override string ClassName => "com.fenvito.systemutils.BatteryMonitor";

        public float GetChargeLevel()
        {
            return Instance.Call<float>("GetChargeLevel");
        }

        public bool IsCharging()
        {
            return Instance.Call<bool>("IsCharging");
        }

        public bool IsFullyCharged()
        {
            return Instance.Call<bool>("IsFullyCharged");
        }
    }
}
