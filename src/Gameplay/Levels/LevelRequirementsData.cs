/*
 * Serializable record pairing a level id and name with lists of permissions, achievement types and
 * level ids.
 */
using System.Collections.Generic;
using com.fenvito.blackbox.Gameplay.Achievements;
using com.fenvito.blackbox.PlatformToolkit;

namespace com.fenvito.blackbox.Gameplay.Levels
{
    [System.Serializable]
    public class LevelRequirementsData
    {
        public int Id;
        public string Name;
        public List<Permission> Permissions;
        public List<GameAchievementType> Achievements;
        public List<int> Levels;
    }
}
