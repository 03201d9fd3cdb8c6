namespace com.fenvito.blackbox.Gameplay.Shop
{
    /// <summary>
    /// Which edge of the scroll content a pull text follows.
    /// </summary>
    public enum PullTextType
    {
        Top,
        Bottom
    }
}
