namespace com.fenvito.blackbox.PlatformToolkit
{
    /// <summary>
    /// Each stream is a distinct bit, so streams combine, e.g. System | Music.
    /// </summary>
    [System.Flags]
    public enum SoundStreamType
    {
        System = 0x1,
        Music = 0x2,
    }
}
