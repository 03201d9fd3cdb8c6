/*
 * Persists two tutorial flags in PlayerPrefs as 0 or 1, reading a missing key as false and saving
 * right after each write.
 */
using UnityEngine;

namespace com.fenvito.blackbox.Gameplay.Tutorial
{
    public static class TutorialDialogsDataKeeper
    {
        /// <summary>
        /// Changing these keys makes the saved flags read as false again.
        /// </summary>
        private const string LevelOpenedKey = "_TUTLVLOPND";
        private const string LightsOnKey = "_TUTLGHON";

        public static bool LevelOpenedStatus()
        {
            return PlayerPrefs.GetInt(LevelOpenedKey, 0) == 1;
        }

        public static void SetLevelOpenedStatus(bool opened)
        {
            PlayerPrefs.SetInt(LevelOpenedKey, opened ? 1 : 0);
            PlayerPrefs.Save();
        }

        public static bool LightsOnStatus()
        {
            return PlayerPrefs.GetInt(LightsOnKey, 0) == 1;
        }

        public static void SetLightsOnStatus(bool complete)
        {
            PlayerPrefs.SetInt(LightsOnKey, complete ? 1 : 0);
            PlayerPrefs.Save();
        }
    }
}
