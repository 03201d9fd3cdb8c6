namespace com.fenvito.blackbox.PlatformToolkit
{
    public interface ISpeechRecognizer : IPlatformTool
    {
        void StartListening();

        void StopListening();

        /// <summary>
        /// Set before StartListening, so the recognition events have somewhere to go.
        /// </summary>
        void SetListener(ISpeechRecognitionListener listener);

        bool IsRecognitionSupported();
    }
}
