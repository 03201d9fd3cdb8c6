using UnityEngine;

namespace com.fenvito.blackbox.Framework.Utils
{
    /// <summary>
    /// Whether the device has a network, as Application.internetReachability reports it. The
    /// answer is kept and asked again at most once a second, or at once by ForceCheck.
    /// </summary>
    public static class InternetConnection
    {
        private const float CheckInterval = 1f;

        private static bool _isAvailable;
        private static float _nextCheckTime = float.MinValue;

        public static bool IsAvailable()
        {
            if (Time.unscaledTime >= _nextCheckTime)
            {
                ForceCheck();
            }

            return _isAvailable;
        }

        public static void ForceCheck()
        {
            _isAvailable = Application.internetReachability != NetworkReachability.NotReachable;
            _nextCheckTime = Time.unscaledTime + CheckInterval;
        }
    }
}
