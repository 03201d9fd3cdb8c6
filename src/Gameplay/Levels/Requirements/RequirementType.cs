namespace com.fenvito.blackbox.Gameplay.Levels.Requirements
{
    /// <summary>
    /// Which of a holder's requirements: the one that reveals it or the one that unlocks it.
    /// </summary>
    public enum RequirementType
    {
        Reveal,
        Unlock
    }
}
