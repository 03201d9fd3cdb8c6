namespace com.fenvito.blackbox.Gameplay.Shop
{
    /// <summary>
    /// What a shop entry sells; only Hint adds credits (its Amount) when bought.
    /// </summary>
    public enum ShopItemType
    {
        Hint,
        AllHints,
        AllGoldHints,
        Donate
    }
}
