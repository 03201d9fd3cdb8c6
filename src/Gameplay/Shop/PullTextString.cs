using System;

namespace com.fenvito.blackbox.Gameplay.Shop
{
    /// <summary>
    /// The term a pull text shows once the pull progress reaches ProgressValue.
    /// </summary>
    [Serializable]
    public class PullTextString
    {
        public float ProgressValue;
        public string LocalizationTerm;
    }
}
