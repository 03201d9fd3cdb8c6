/*
 * Is satisfied once saved data marks the level complete; the name constructor resolves the id
 * through LevelsStorage when the object is built.
 */
using com.fenvito.blackbox.Framework.Core;

namespace com.fenvito.blackbox.Gameplay.Levels.Requirements
{
    public class CompletedLevelRequirement : IRequirement
    {
        private readonly int _levelId;

        public CompletedLevelRequirement(string levelName) : this(LevelsStorage.Instance.GetLevel(levelName).Id)
        {
        }

        public CompletedLevelRequirement(int levelId)
        {
            _levelId = levelId;
        }

        public bool IsSatisfied()
        {
            return Game.DataKeeper.IsLevelComplete(_levelId);
        }
    }
}
