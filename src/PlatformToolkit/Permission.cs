namespace com.fenvito.blackbox.PlatformToolkit
{
    /// <summary>
    /// Stored by value in the level requirements data, so new values go at the end.
    /// </summary>
    public enum Permission
    {
        ReadExternalStorage,
        WriteExternalStorage,
        Camera,
        WifiState,
        RecordAudio,
        ReadContacts,
        ReadPhoneState,
    }
}
