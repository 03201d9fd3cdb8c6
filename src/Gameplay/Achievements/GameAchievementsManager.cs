using System;
using System.Collections.Generic;
using com.fenvito.blackbox.Framework.Achievements;

namespace com.fenvito.blackbox.Gameplay.Achievements
{
	/// <summary>
	/// Holds one GameAchievement per GameAchievementType; those not yet unlocked watch for their
	/// rule from Initialize on.
	/// </summary>
	public static class GameAchievementsManager
	{
		private static readonly Dictionary<GameAchievementType, GameAchievement> Achievements = new Dictionary<GameAchievementType, GameAchievement>();

		/// <summary>
		/// Called by GameApplication.Awake; a later call adds only types not made yet.
		/// </summary>
		public static void Initialize()
		{
			foreach (GameAchievementType type in Enum.GetValues(typeof(GameAchievementType)))
			{
				if (Achievements.ContainsKey(type)) continue;
				var achievement = new GameAchievement(type);
				// Added before processing starts, so a listener of an immediate unlock finds it.
				Achievements.Add(type, achievement);
				if (achievement.Status != AchievementStatus.Unlocked)
					achievement.BeginProcessing();
			}
		}

		/// <summary>
		/// Initializes on first use, since map blockers may ask before GameApplication.Awake runs.
		/// </summary>
		public static GameAchievement Get(GameAchievementType type)
		{
			if (Achievements.Count == 0) Initialize();
			GameAchievement achievement;
			Achievements.TryGetValue(type, out achievement);
			return achievement;
		}
	}
}
