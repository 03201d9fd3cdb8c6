namespace com.fenvito.blackbox.PlatformToolkit
{
    public interface ISoundMeter : IPlatformTool
    {
        void StartListening();

        void StopListening();

        /// <summary>
        /// Microphone amplitude since listening started.
        /// </summary>
        float GetAmplitude();
    }
}
