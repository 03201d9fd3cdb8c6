/*
 * Opens the platform share flow for text or an image. On Android both methods build an ACTION_SEND
 * intent through Unity's Java bridge, wrap it in a chooser titled "BlackBox" and start it from
 * Unity's current activity. Off Android, ShareText opens a web search for the text instead, while
 * ShareImage has no such branch. Any exception is caught and only logged, so callers get no
 * failure signal.
 */
using UnityEngine;

namespace com.fenvito.blackbox.Gameplay.NativeActivity
{
    public static class ShareActivity
    {
        public static void ShareText(string text, string subject = null)
        {
            try
            {
                if (Application.platform != RuntimePlatform.Android)
                {
                    // Subject and text are joined with a space and percent-escaped. A null subject
                    // becomes an empty string in the concatenation, leaving a leading space.
                    string message = System.Uri.EscapeDataString(subject + " " + text);
                    Application.OpenURL($"https://www.google.ru/search?q=\"{message}\"");
                    return;
                }

                AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
                AndroidJavaObject intent = new AndroidJavaObject("android.content.Intent");

                // In Java, setAction, setType and putExtra return the intent itself, which is why
                // the typed Call<AndroidJavaObject> is used and its result ignored.
                intent.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));
                intent.Call<AndroidJavaObject>("setType", "text/plain");
                intent.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), text);
                // EXTRA_SUBJECT is attached only when a subject was given.
                if (subject != null)
                {
                    intent.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_SUBJECT"), subject);
                }                
                
                AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                // startActivity must be called on the activity hosting the Unity player, which
                // UnityPlayer exposes as currentActivity.
                AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
                
                // Show intent chooser
                AndroidJavaObject chooser = intentClass.CallStatic<AndroidJavaObject>("createChooser", intent, "BlackBox");
                currentActivity.Call("startActivity", chooser);
            }
            catch (System.Exception e)
            {
                Debug.Log(e);
            }
        }

        public static void ShareImage(string imagePath, string text, string subject = null)
        {
            try
            {
                AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
                AndroidJavaObject intent = new AndroidJavaObject("android.content.Intent");

                intent.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));
                // The MIME type is always image/jpeg here, whatever file the path points to.
                intent.Call<AndroidJavaObject>("setType", "image/jpeg");
                
                AndroidJavaClass uriClass = new AndroidJavaClass("android.net.Uri");
                AndroidJavaObject uriObject = uriClass.CallStatic<AndroidJavaObject>("parse", "file://" + imagePath);
                
                intent.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_STREAM"), uriObject);
                intent.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), text);
                if (subject != null)
                {
                    intent.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_SUBJECT"), subject);
                }

                AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");

                // Show intent chooser
                AndroidJavaObject chooser = intentClass.CallStatic<AndroidJavaObject>("createChooser", intent, "BlackBox");
                currentActivity.Call("startActivity", chooser);
            }
            catch (System.Exception e)
            {
                Debug.Log(e);
            }
        }
    }
}
