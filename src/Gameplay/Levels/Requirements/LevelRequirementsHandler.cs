/*
 * Tracks which permissions and achievements a requirements entry still lacks, and raises events as
 * they become satisfied. The constructor fills both outstanding lists from the current state and
 * subscribes to permission grants, pack purchases and achievement status changes. Each callback
 * shrinks a list; when that list empties, it raises the matching event, and it also raises
 * RequirementsSatisfied if the other list is already empty. Events fire only on such transitions
 * after construction, so callers check IsRequirementsSatisfied for the starting state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.fenvito.blackbox.Core;
using com.fenvito.blackbox.Gameplay.Achievements;
using com.fenvito.blackbox.Gameplay.Purchases;
using com.fenvito.blackbox.PlatformToolkit;

namespace com.fenvito.blackbox.Gameplay.Levels.Requirements
{
    public class LevelRequirementsHandler
    {
        /// <summary>
        /// Each event starts with an empty delegate, so the handler can raise it without
        /// subscribers and without a null check.
        /// </summary>
        public event Action PermissionRequirementsSatisfied = () => {};
        public event Action AchievementRequirementsSatisfied = () => {};
        public event Action RequirementsSatisfied = () => {};

        public readonly int RequirementsId;

        public readonly List<Permission> UnsatisfiedPermissions;
        public readonly List<GameAchievementType> UnsatisfiedAchievements;

        private readonly IPermissionsManager _permissionsManager;
        private readonly List<int> _unlockPacks;
        
        public LevelRequirementsHandler(LevelRequirementsData requirementsData, IPermissionsManager permissionsManager)
        {
            RequirementsId = requirementsData.Id;

            UnsatisfiedPermissions = new List<Permission>();
            UnsatisfiedAchievements = new List<GameAchievementType>();

            // Ids of the level packs tied to this requirements id; buying any of them waives the
            // achievement requirements.
            _unlockPacks = LevelPacksStorage.GetPacksByRequirements(requirementsData.Id)
                .Select(p => p.Id).ToList();
            
            _permissionsManager = permissionsManager;
            
            // Gather permissions
            foreach (var permission in requirementsData.Permissions)
            {
                if (!permissionsManager.IsPermissionGranted(permission))
                {
                    UnsatisfiedPermissions.Add(permission);
                }
            }

            // The listener is registered only when something is outstanding, so with nothing
            // missing no permission callback is ever attached.
            if (UnsatisfiedPermissions.Count > 0)
            {
                // Denials are passed as null, so a denied permission stays outstanding.
                var listener = new PermissionRequestListener(p =>
                {
                    // Keeps the events from being raised again once every permission has been
                    // granted.
                    if (UnsatisfiedPermissions.Count == 0)
                    {
                        return;
                    }
                    
                    // Remove returns false for a permission this entry does not track or has
                    // already removed, so only the grant that empties the list raises the events.
                    if (UnsatisfiedPermissions.Remove(p) && UnsatisfiedPermissions.Count == 0)
                    {
                        PermissionRequirementsSatisfied();
                        if (UnsatisfiedAchievements.Count == 0)
                        {
                            RequirementsSatisfied();
                        }
                    }
                }, null);
                _permissionsManager.AddPermissionRequestListener(listener);
            }
                        
            // Gather achievements
            var unlockedAnyPack = _unlockPacks.Any(packId => Game.DataKeeper.IsLevelPackPurchased(packId));
            
            // When a matching pack is already purchased, achievements are never gathered, so
            // UnsatisfiedAchievements stays empty and counts as satisfied.
            if (!unlockedAnyPack)
            {
                MonoSingleton<PurchaseManager>.Instance.PackPurchaseComplete += OnUnlockPackPurchased;
            
                foreach (var achievementType in requirementsData.Achievements)
                {
                    var achievement = GameAchievementsManager.Get(achievementType);
                    // An achievement that cannot be found does not block, as in the manager's check.
                    if (achievement != null && achievement.Status != Framework.Achievements.AchievementStatus.Unlocked)
                    {
                        UnsatisfiedAchievements.Add(achievementType);
                        // Each subscription captures its own achievement type.
                        var type = achievementType;
                        achievement.StatusChanged += s => OnAchievementStatusChanged(type, s);
                    }
                }
            }
        }

        /// <summary>
        /// Adapts two callbacks to the permissions manager's listener interface; a null callback is
        /// skipped.
        /// </summary>
        private class PermissionRequestListener : IPermissionRequestListener
        {
            private readonly Action<Permission> _onGranted;
            private readonly Action<Permission> _onDenied;
 
            public PermissionRequestListener(Action<Permission> onGranted, Action<Permission> onDenied)
            {
                _onGranted = onGranted;
                _onDenied = onDenied;
            }

            public void OnPermissionGranted(Permission permission)
            {
                _onGranted?.Invoke(permission);
            }

            public void OnPermissionDenied(Permission permission)
            {
                _onDenied?.Invoke(permission);
            }
        }
        
        /// <summary>
        /// Buying any matching pack clears every outstanding achievement at once; with none
        /// outstanding, nothing changes and no event is raised.
        /// </summary>
        private void OnUnlockPackPurchased(int packId)
        {
            // A purchase of a pack that is not tied to this entry is ignored.
            if (_unlockPacks.Contains(packId) && UnsatisfiedAchievements.Count > 0)
            {
                UnsatisfiedAchievements.Clear();
                AchievementRequirementsSatisfied();
                if (UnsatisfiedPermissions.Count == 0)
                {
                    RequirementsSatisfied();
                }
            }
        }
        
        private void OnAchievementStatusChanged(GameAchievementType type, Framework.Achievements.AchievementStatus status)
        {
            // Example: with A and B outstanding, unlocking A leaves one and raises nothing;
            // unlocking B then empties the list and raises the events. Statuses other than
            // Unlocked, and types no longer listed, are ignored.
            if (status == Framework.Achievements.AchievementStatus.Unlocked && UnsatisfiedAchievements.Remove(type))
            {
                if (UnsatisfiedAchievements.Count == 0)
                {
                    AchievementRequirementsSatisfied();
                    if(UnsatisfiedPermissions.Count == 0)
                    {
                        RequirementsSatisfied();
                    }
                }
            }
        }

        public void RequestPermissions()
        {            
            // Hands over an array copy of the outstanding list, so later removals from the list do
            // not change what was passed.
            _permissionsManager.RequestPermissions(UnsatisfiedPermissions.ToArray());
        }

        public bool IsPermissionsSatisfied()
        {
            return UnsatisfiedPermissions.Count == 0;
        }

        public bool IsAchievementsSatisfied()
        {
            return UnsatisfiedAchievements.Count == 0;
        }

        public bool IsRequirementsSatisfied()
        {
            return IsPermissionsSatisfied() && IsAchievementsSatisfied();
        }
    }
}
