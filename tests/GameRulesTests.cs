using System.IO;
using com.fenvito.blackbox.Framework.Achievements;
using com.fenvito.blackbox.Framework.Events;
using com.fenvito.blackbox.Gameplay;
using com.fenvito.blackbox.Gameplay.Achievements;
using com.fenvito.blackbox.Gameplay.Data;
using com.fenvito.blackbox.Gameplay.Events;
using com.fenvito.blackbox.Gameplay.Levels;
using com.fenvito.blackbox.Gameplay.Levels.Requirements;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>These share the save file and the engine stand-in's static state, so they run one at a time.</summary>
    [Collection("In process")]
    public class GameRulesTests
    {
        [Fact]
        public void AFirstRunStartsWithFiveCreditsAndSavedProgressReadsBackTheSame()
        {
            var path = Path.Combine(Application.persistentDataPath, GameDataKeeper.FileName);
            File.Delete(path);
            var keeper = new GameDataKeeper();
            Assert.Equal(5, keeper.Data.Credits.Count);

            keeper.Data.Credits.Count = 9;
            keeper.Data.InitialTutorialComplete = true;
            keeper.Data.GetChallengeData(2500).Complete = true;
            keeper.Data.BoughtLevelPacks.Add(3);
            keeper.Save();
            var reloaded = new GameDataKeeper();
            File.Delete(path);

            Assert.Equal(9, reloaded.Data.Credits.Count);
            Assert.True(reloaded.Data.InitialTutorialComplete);
            Assert.True(reloaded.IsChallengeComplete(2500));
            Assert.True(reloaded.IsLevelPackPurchased(3));
        }

        [Fact]
        public void AnAchievementUnlocksWithItsChallengesAndSatisfiesItsRequirement()
        {
            var requirement = new UnlockedAchievementRequirement(GameAchievementType.CompleteVolumeChallenges);
            Assert.False(requirement.IsSatisfied());

            foreach (var challenge in LevelsStorage.Instance.GetLevel("VolumeControl").Challenges)
            {
                Game.DataKeeper.Data.GetChallengeData(challenge.Id).Complete = true;
                EventSystem.Dispatch(new ChallengeCompleted(challenge.Id, true));
            }

            Assert.Equal(AchievementStatus.Unlocked, GameAchievementsManager.Get(GameAchievementType.CompleteVolumeChallenges).Status);
            Assert.True(requirement.IsSatisfied());
        }

        [Fact]
        public void TheLevelsStorageFindsALevelByNameIdAndChallenge()
        {
            var storage = LevelsStorage.Instance;
            var volume = storage.GetLevel("VolumeControl");

            Assert.Equal(0, storage.GetLevel("Tutorial").Id);
            Assert.Same(volume, storage.GetLevel(volume.Id));
            Assert.Same(volume, storage.GetLevelByChallengeId(volume.Id * 100 + 2));
            Assert.Equal(volume.Id * 100 + 2, storage.GetChallenge(volume.Id * 100 + 2).Id);
        }
    }
}
