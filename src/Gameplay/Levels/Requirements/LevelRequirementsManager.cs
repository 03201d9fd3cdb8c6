/*
 * Static entry point for level requirements. It hands out one cached LevelRequirementsHandler per
 * requirements id, and it offers stateless checks that read the storage and the current permission
 * and achievement state on each call. The platform permissions manager is created on first use and
 * is shared by all handlers.
 */
using System.Collections.Generic;
using com.fenvito.blackbox.Framework.Achievements;
using com.fenvito.blackbox.Framework.Core;
using com.fenvito.blackbox.Gameplay.Achievements;
using com.fenvito.blackbox.PlatformToolkit;

namespace com.fenvito.blackbox.Gameplay.Levels.Requirements
{
    public static class LevelRequirementsManager
    {
        private static IPermissionsManager _permissionsManager;
        private static IPermissionsManager PermissionsManager =>
            _permissionsManager ?? (_permissionsManager = PlatformTools.Create<IPermissionsManager>());

        /// <summary>
        /// Once created, a handler stays for the rest of the process, so every caller for an id
        /// shares the same lists and events.
        /// </summary>
        private static readonly Dictionary<int, LevelRequirementsHandler> Handlers
            = new Dictionary<int, LevelRequirementsHandler>();

        public static LevelRequirementsHandler GetHandler(int requirementsId)
        {
            LevelRequirementsHandler handler;

            if (Handlers.TryGetValue(requirementsId, out handler))
            {
                return handler;
            }
            
            handler = new LevelRequirementsHandler(
                ScriptableSingleton<LevelRequirementsStorage>.Instance.Get(requirementsId), PermissionsManager);
            Handlers[requirementsId] = handler;
            return handler;
        }

        public static bool IsSatisfied(int requirementsId)
        {
            var requirementsData = ScriptableSingleton<LevelRequirementsStorage>.Instance.Get(requirementsId);
            
            // An id with no stored entry has no requirements and counts as satisfied.
            if (requirementsData == null)
            {
                return true;
            }
            
            foreach (var achievementType in requirementsData.Achievements)
            {
                var achievement = GameAchievementsManager.Get(achievementType);
                // An achievement the game manager cannot find does not block. Achievements are
                // checked before permissions, and the first failure returns false.
                if (achievement != null && achievement.Status != AchievementStatus.Unlocked)
                {
                    return false;
                }
            }
            
            foreach (var permission in requirementsData.Permissions)
            {
                if (!PermissionsManager.IsPermissionGranted(permission))
                {
                    return false;
                }
            }

            return true;
        }

        public static List<Permission> GetUnsatisfiedPermissions(int requirementsId)
        {
            // Built fresh on each call from current grants, unlike the handler's list, which only
            // changes through callbacks.
            var unsatisfiedPermissions = new List<Permission>();

            var requirementsData = ScriptableSingleton<LevelRequirementsStorage>.Instance.Get(requirementsId);

            foreach (var permission in requirementsData.Permissions)
            {
                if (!PermissionsManager.IsPermissionGranted(permission))
                {
                    unsatisfiedPermissions.Add(permission);
                }
            }
            
            return unsatisfiedPermissions;
        }
    }
}
