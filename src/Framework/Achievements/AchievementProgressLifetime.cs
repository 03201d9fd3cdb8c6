namespace com.fenvito.blackbox.Framework.Achievements
{
	/// <summary>
	/// Whether an achievement's progress is saved (Permanent) or lasts only for the session.
	/// </summary>
	public enum AchievementProgressLifetime
	{
		Session,
		Permanent
	}
}
