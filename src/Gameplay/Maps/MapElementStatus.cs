namespace com.fenvito.blackbox.Gameplay.Maps
{
	/// <summary>
	/// Hidden until its reveal requirements are met, then Locked until its unlock requirements are.
	/// </summary>
	public enum MapElementStatus
	{
		Hidden,
		Locked,
		Unlocked
	}
}
