namespace com.fenvito.blackbox.Framework.Achievements
{
	/// <summary>
	/// Standard achievements unlock at once; incremental ones count Progress up to a target first.
	/// </summary>
	public enum AchievementCompletionType
	{
		Standard,
		Incremental
	}
}
