namespace com.fenvito.blackbox.Gameplay.Levels.Requirements
{
    /// <summary>
    /// A condition read anew on each call.
    /// </summary>
    public interface IRequirement
    {
        bool IsSatisfied();
    }
}
