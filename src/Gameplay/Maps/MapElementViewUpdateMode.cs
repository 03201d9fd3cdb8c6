namespace com.fenvito.blackbox.Gameplay.Maps
{
	/// <summary>
	/// How a map element shows its status: at once, as the element that starts an animated
	/// sequence, or as one step of a sequence started by a parent.
	/// </summary>
	public enum MapElementViewUpdateMode
	{
		Instant,
		AnimationSequenceInitiator,
		AnimationSequenceUnit
	}
}
