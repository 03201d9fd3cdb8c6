namespace com.fenvito.blackbox.Gameplay.Levels.Requirements
{
    /// <summary>
    /// Something with a requirements handler for each RequirementType, such as a map blocker.
    /// </summary>
    public interface IRequirementsHolder
    {
        LevelRequirementsHandler GetRequirement(RequirementType reqType);
    }
}
