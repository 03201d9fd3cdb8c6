namespace com.fenvito.blackbox.Gameplay.Hints
{
    /// <summary>
    /// Normal hints are paid for in credits; the gold hint is bought through a purchase.
    /// </summary>
    public enum HintType
    {
        Normal,
        Gold
    }
}
