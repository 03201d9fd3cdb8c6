/*
 * Turns a stored requirements entry into one AggregatedRequirement, with one requirement per
 * achievement, per permission and per required level, in that order. The id overload first looks
 * up the entry in LevelRequirementsStorage.
 */
using System.Collections.Generic;
using com.fenvito.blackbox.Framework.Core;

namespace com.fenvito.blackbox.Gameplay.Levels.Requirements
{
    public static class RequirementsHelper
    {
        public static AggregatedRequirement CreateRequirement(LevelRequirementsData requirementsData)
        {
            var requirements = new List<IRequirement>();

            foreach (var achievement in requirementsData.Achievements)
            {
                requirements.Add(new UnlockedAchievementRequirement(achievement));
            }

            foreach (var permission in requirementsData.Permissions)
            {
                requirements.Add(new GrantedPermissionsRequirement(permission));
            }

            foreach (var level in requirementsData.Levels)
            {
                requirements.Add(new CompletedLevelRequirement(level));
            }

            // An entry with no achievements, permissions or levels yields an aggregate over an
            // empty array.
            return new AggregatedRequirement(requirements.ToArray());
        }

        public static AggregatedRequirement CreateRequirement(int requirementDataId)
        {
            return CreateRequirement(ScriptableSingleton<LevelRequirementsStorage>.Instance.Get(requirementDataId));
        }
    }
}
