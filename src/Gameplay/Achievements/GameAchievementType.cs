namespace com.fenvito.blackbox.Gameplay.Achievements
{
	/// <summary>
	/// The game's achievements, named by LevelRequirementsData.Achievements. Each number is the
	/// achievement's saved id (and its value in the requirements data), so values must not change.
	/// </summary>
	public enum GameAchievementType
	{
		/// <summary>Every challenge of the volume level completed.</summary>
		CompleteVolumeChallenges = 0,
		/// <summary>18 challenges completed, in any levels.</summary>
		Complete18Challenges = 1,
		/// <summary>30 challenges completed, in any levels.</summary>
		Complete30Challenges = 2,
		/// <summary>The rate-us dialog's button pressed (RateCompleted).</summary>
		RateUs = 3,
		/// <summary>The game shared through a game request (ShareCompleted).</summary>
		ShareApp = 4
	}
}
