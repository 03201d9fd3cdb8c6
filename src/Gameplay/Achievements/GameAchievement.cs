using System;
using com.fenvito.blackbox.Framework.Achievements;
using com.fenvito.blackbox.Framework.Events;
using com.fenvito.blackbox.Gameplay.Events;
using com.fenvito.blackbox.Gameplay.Levels;

namespace com.fenvito.blackbox.Gameplay.Achievements
{
	/// <summary>
	/// One game achievement, saved under its type's number. While locked it watches the events that
	/// can unlock it: completed challenges for the challenge ones, RateCompleted and ShareCompleted
	/// for RateUs and ShareApp.
	/// </summary>
	public class GameAchievement : Achievement
	{
		/// <summary>
		/// CompleteVolumeChallenges is about the level whose name holds this word (VolumeControl).
		/// </summary>
		private const string VolumeLevelWord = "Volume";

		public GameAchievement(GameAchievementType type) : base((int) type)
		{
			Type = type;
			ProgressLifetime = AchievementProgressLifetime.Permanent;
			CompletionType = RequiredChallengesCount(type) > 0 ? AchievementCompletionType.Incremental : AchievementCompletionType.Standard;
		}

		public GameAchievementType Type { get; private set; }

		protected override void OnBeginProcessing()
		{
			switch (Type)
			{
				case GameAchievementType.RateUs:
					EventSystem.Subscribe<RateCompleted>(OnUnlockEvent);
					break;
				case GameAchievementType.ShareApp:
					EventSystem.Subscribe<ShareCompleted>(OnUnlockEvent);
					break;
				default:
					EventSystem.Subscribe<ChallengeCompleted>(OnChallengeCompleted);
					// Challenges completed in earlier runs count at once.
					OnChallengeCompleted(null);
					break;
			}
		}

		protected override void OnEndProcessing()
		{
			EventSystem.Unsubscribe<RateCompleted>(OnUnlockEvent);
			EventSystem.Unsubscribe<ShareCompleted>(OnUnlockEvent);
			EventSystem.Unsubscribe<ChallengeCompleted>(OnChallengeCompleted);
		}

		private void OnUnlockEvent(IEvent e)
		{
			Status = AchievementStatus.Unlocked;
		}

		private void OnChallengeCompleted(IEvent e)
		{
			if (Status != AchievementStatus.Unlocked && AreChallengesCompleted())
			{
				Status = AchievementStatus.Unlocked;
			}
		}

		/// <summary>
		/// For the counting achievements Progress follows the completed count, up to the target.
		/// </summary>
		private bool AreChallengesCompleted()
		{
			var required = RequiredChallengesCount(Type);
			if (required > 0)
			{
				var completed = Math.Min(Game.DataKeeper.Data.GetCompletedChallengesCount(), required);
				if (Progress != completed) Progress = completed;
				return completed >= required;
			}

			if (Type == GameAchievementType.CompleteVolumeChallenges)
			{
				var storage = LevelsStorage.Instance;
				var level = storage == null ? null : storage.Levels.Find(l => l.Name != null && l.Name.IndexOf(VolumeLevelWord, StringComparison.OrdinalIgnoreCase) >= 0);
				return level != null && Game.DataKeeper.IsLevelComplete(level.Id);
			}

			return false;
		}

		private static int RequiredChallengesCount(GameAchievementType type)
		{
			switch (type)
			{
				case GameAchievementType.Complete18Challenges: return 18;
				case GameAchievementType.Complete30Challenges: return 30;
				default: return 0;
			}
		}
	}
}
