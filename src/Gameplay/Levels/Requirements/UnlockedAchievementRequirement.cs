/*
 * Requirement that is met once a given game achievement is unlocked.
 */
using com.fenvito.blackbox.Framework.Achievements;
using com.fenvito.blackbox.Gameplay.Achievements;

namespace com.fenvito.blackbox.Gameplay.Levels.Requirements
{
    public class UnlockedAchievementRequirement : IRequirement
    {
        private readonly GameAchievement _achievement;

        public UnlockedAchievementRequirement(GameAchievementType achievement)
        {
            // The achievement is resolved once here, but IsSatisfied reads its status on each
            // call, so later unlocks are seen.
            _achievement = GameAchievementsManager.Get(achievement);
        }

        public bool IsSatisfied()
        {
            return _achievement.Status == AchievementStatus.Unlocked;
        }
    }
}
