namespace com.fenvito.blackbox.Gameplay.Levels.Implementations
{
    /// <summary>
    /// Names a QR level part; its number is the key of the part's saved progress, so the values
    /// start at 0 (-1 stores no part).
    /// </summary>
    public enum QrLevelPartType
    {
        First,
        Second,
        Third,
        Fourth
    }
}
