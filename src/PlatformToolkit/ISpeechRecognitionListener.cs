/*
 * Callbacks of speech recognition: final and partial results, errors, audio level, and listening
 * started, canceled or finished.
 */
namespace com.fenvito.blackbox.PlatformToolkit
{
    public interface ISpeechRecognitionListener
    {
        void OnResult(string[] results);

        void OnPartialResult(string[] results);

        void OnError(string error);

        void OnAudioLevelChanged(float level);

        void OnListeningStarted();

        void OnListeningCanceled();

        void OnListeningFinished();
    }
}
