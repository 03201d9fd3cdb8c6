namespace com.fenvito.blackbox.PlatformToolkit
{
    public interface IVolumeManager : IPlatformTool
    {
        /// <summary>
        /// Volume from 0 to 1.
        /// </summary>
        float GetVolume();

        void RaiseVolume();

        void LowerVolume();

        /// <summary>
        /// Stream may combine several flags; each one is adjusted.
        /// </summary>
        void AdjustVolume(SoundStreamType stream, SoundAdjustmentType adjustment);

        bool IsHeadsetPlugged();
    }
}
