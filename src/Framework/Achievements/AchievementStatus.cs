namespace com.fenvito.blackbox.Framework.Achievements
{
	/// <summary>
	/// Saved as an int in PlayerPrefs, where a missing key reads 0, so Locked must stay 0.
	/// </summary>
	public enum AchievementStatus
	{
		Locked = 0,
		Unlocked = 1
	}
}
