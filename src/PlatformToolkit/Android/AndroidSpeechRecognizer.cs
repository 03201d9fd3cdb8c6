/*
 * Wraps a native continuous speech recognizer. Control calls go straight to the Java object, and
 * recognition events come back through a Java proxy that passes each one through Dispatcher.Invoke
 * to the C# listener. Result lists are copied into string arrays inside those dispatched actions.
 * On disposal the native recognizer is disposed before the base class's own Dispose runs.
 */
using Battlehub.Dispatcher;
using UnityEngine;

namespace com.fenvito.blackbox.PlatformToolkit.Android
{
    public class AndroidSpeechRecognizer : AndroidContextualObject, ISpeechRecognizer
    {
        protected override string ClassName => "com.fenvito.systemutils.speech.ContinuousRecognizer";

        public void StartListening()
        {
            Instance.Call("startListening");
        }

        public void StopListening()
        {
            Instance.Call("stopListening");
        }

        public void SetListener(ISpeechRecognitionListener listener)
        {
            // Each call creates a new proxy around the given listener; this side keeps no
            // reference to the previous proxy.
            Instance.Call("setListener", new AndroidSpeechRecognitionListener(listener));
        }

        public bool IsRecognitionSupported()
        {
            return Instance.Call<bool>("isRecognitionSupported");
        }

        public override void Dispose()
        {
            // Native dispose is issued through Instance before the base class's Dispose runs.
            Instance.Call("dispose");
            base.Dispose();
        }

        /// <summary>
        /// Unity forwards calls on the Java interface to these methods by name, so the private
        /// methods are reached by reflection, and their names must match the Java methods even
        /// though no C# code calls them.
        /// </summary>
        private class AndroidSpeechRecognitionListener : AndroidJavaProxy
        {
            private readonly ISpeechRecognitionListener _listener;

            public AndroidSpeechRecognitionListener(ISpeechRecognitionListener listener)
                : base("com.fenvito.systemutils.speech.RecognizerListener")
            {
                _listener = listener;
            }

            // ReSharper disable once UnusedMember.Local
            private void onResult(AndroidJavaObject results)
            {
                // GetArray runs inside the dispatched lambda, so the Java results object is read
                // when the dispatcher executes the action, not when the callback arrives.
                Dispatcher.Invoke(() => _listener.OnResult(GetArray(results)));
            }

            // ReSharper disable once UnusedMember.Local
            private void onPartialResult(AndroidJavaObject results)
            {
                Dispatcher.Invoke(() => _listener.OnPartialResult(GetArray(results)));
            }

            // ReSharper disable once UnusedMember.Local
            private void onError(string error)
            {
                Dispatcher.Invoke(() => _listener.OnError(error));
            }

            // ReSharper disable once UnusedMember.Local
            private void onAudioLevelChanged(float level)
            {
                Dispatcher.Invoke(() => _listener.OnAudioLevelChanged(level));
            }

            // ReSharper disable once UnusedMember.Local
            private void onListeningStarted()
            {
                Dispatcher.Invoke(() => _listener.OnListeningStarted());
            }

            // ReSharper disable once UnusedMember.Local
            private void onListeningCanceled()
            {
                Dispatcher.Invoke(() => _listener.OnListeningCanceled());
            }

            // ReSharper disable once UnusedMember.Local
            private void onListeningFinished()
            {
                Dispatcher.Invoke(() => _listener.OnListeningFinished());
            }

            /// <summary>
            /// Copies a Java list-like object by calling size() and then get(i) for each index; a
            /// size of 0 gives an empty array.
            /// </summary>
            private string[] GetArray(AndroidJavaObject javaArray)
            {
                var size = javaArray.Call<int>("size");
                var array = new string[size];
                for (var i = 0; i < size; i++)
                {
                    array[i] = javaArray.Call<string>("get", i);
                }

                return array;
            }
        }
    }
}
