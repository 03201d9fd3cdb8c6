namespace com.fenvito.blackbox.PlatformToolkit
{
    public interface IScreenshotMonitor : IPlatformTool
    {
        void StartListening();

        void StopListening();

        /// <summary>
        /// Called when the user takes a screenshot. Each call replaces the previous callback.
        /// </summary>
        void SetCallback(System.Action callback);
    }
}
