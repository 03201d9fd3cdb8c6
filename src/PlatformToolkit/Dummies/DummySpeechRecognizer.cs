/*
 * Drives a speech listener from the inspector: start and stop report listening events at once, and
 * while listening each Update reports RMS when it changes.
 */
using UnityEngine;

namespace com.fenvito.blackbox.PlatformToolkit.Dummies
{
    public class DummySpeechRecognizer : DummyPlatformTool, ISpeechRecognizer
    {
        private ISpeechRecognitionListener _listener;
        private float _prevRMS;
        private bool _listening;
        
        [Range(0f, 10f)] 
        public float RMS;

        /// <summary>
        /// SetListener must be called first, since _listener is used without a null check.
        /// </summary>
        public void StartListening()
        {
            _listening = true;
            _listener.OnListeningStarted();
        }

        public void StopListening()
        {
            _listening = false;
            _listener.OnListeningFinished();
        }

        public void SetListener(ISpeechRecognitionListener listener)
        {
            _listener = listener;
        }

        public bool IsRecognitionSupported()
        {
            return true;
        }

        private void Update()
        {
            if(!_listening)
            {
                return;
            }

            // Only changes are reported; _prevRMS starts at 0, so setting RMS to 3 sends
            // OnAudioLevelChanged(3) once, then nothing until RMS changes again.
            if (RMS != _prevRMS)
            {
                _listener.OnAudioLevelChanged(RMS);
                _prevRMS = RMS;
            }
        }
    }
}
