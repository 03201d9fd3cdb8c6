// Stand-in for the Facebook SDK (Facebook.Unity): it initialises, but nobody is logged in unless the
// host says so; logins, shares and app requests come back cancelled and Graph API calls with an error,
// at once or after the delay that the host sets.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
    public enum HttpMethod { GET, POST }

    public interface IResult
    {
        string Error { get; }
        bool Cancelled { get; }
    }

    public interface ILoginResult : IResult
    {
        AccessToken AccessToken { get; }
    }

    public interface IAppRequestResult : IResult
    {
        string RequestID { get; }
    }

    public interface IShareResult : IResult
    {
        string PostId { get; }
    }

    public interface IGraphResult : IResult
    {
        IDictionary<string, object> ResultDictionary { get; }
        Texture2D Texture { get; }
    }

    /// <summary>
    /// The SDK keeps one current token carrying the user's id, the token string and the granted
    /// permissions. This stub builds a new token on every read and fills only Permissions.
    /// </summary>
    public class AccessToken
    {
        /// <summary>Null while nobody is logged in; with FB.LoggedIn, a player who granted publishing.</summary>
        public static AccessToken CurrentAccessToken => FB.LoggedIn ? new AccessToken { Permissions = new[] { "publish_actions" } } : null;
        public IEnumerable<string> Permissions { get; private set; }
    }

    public static class FB
    {
        /// <summary>Device state that the host sets: a player is logged in; seconds until each answer comes back.</summary>
        public static bool LoggedIn;
        public static float AnswerDelay;

        public static bool IsInitialized { get; private set; }
        public static bool IsLoggedIn => AccessToken.CurrentAccessToken != null;

        /// <summary>
        /// In the Facebook SDK, initialisation finishes later, and the SDK may call onHideUnity
        /// when its views show or hide. This stub sets IsInitialized and calls onInitComplete at
        /// once, and never calls onHideUnity.
        /// </summary>
        public static void Init(Action onInitComplete, Action<bool> onHideUnity)
        {
            IsInitialized = true;
            onInitComplete?.Invoke();
        }

        public static void ActivateApp() => Console.WriteLine("facebook: ActivateApp");

        public static void LogInWithReadPermissions(IEnumerable<string> permissions, Action<ILoginResult> callback) =>
            Answer("LogInWithReadPermissions", callback, StandInResult.Cancel);

        public static void LogInWithPublishPermissions(IEnumerable<string> permissions, Action<ILoginResult> callback) =>
            Answer("LogInWithPublishPermissions", callback, StandInResult.Cancel);

        public static void AppRequest(string message, IEnumerable<string> to, IEnumerable<object> filters, IEnumerable<string> excludeIds,
            int? maxRecipients, string data, string title, Action<IAppRequestResult> callback) =>
            Answer("AppRequest", callback, StandInResult.Cancel);

        public static void ShareLink(Uri contentURL, string contentTitle, string contentDescription, Uri photoURL, Action<IShareResult> callback) =>
            Answer("ShareLink " + contentURL, callback, StandInResult.Cancel);

        public static void API(string query, HttpMethod method, Action<IGraphResult> callback, IDictionary<string, string> formData = null) =>
            Answer("API " + method + " " + query, callback, StandInResult.NotLoggedIn);

        private static void Answer<T>(string call, Action<T> callback, StandInResult result) where T : IResult
        {
            Action answer = () =>
            {
                Console.WriteLine("facebook: " + call + " -> " + (result.Cancelled ? "cancelled" : result.Error));
                callback?.Invoke((T)(IResult)result);
            };
            if (AnswerDelay > 0f)
            {
                // The runner's object lives only until its answer comes.
                var runner = new GameObject("[Facebook]").AddComponent<Runner>();
                runner.StartCoroutine(After(AnswerDelay, () => { answer(); UnityEngine.Object.Destroy(runner.gameObject); }));
                return;
            }
            answer();
        }

        private static IEnumerator After(float delay, Action answer)
        {
            yield return new WaitForSeconds(delay);
            answer();
        }

        private sealed class Runner : MonoBehaviour { }
    }

    internal sealed class StandInResult : ILoginResult, IAppRequestResult, IShareResult, IGraphResult
    {
        public static readonly StandInResult Cancel = new StandInResult { Cancelled = true };
        public static readonly StandInResult NotLoggedIn = new StandInResult { Error = "not logged in" };

        public string Error { get; private set; }
        public bool Cancelled { get; private set; }
        public AccessToken AccessToken => null;
        public string RequestID => null;
        public string PostId => null;
        public IDictionary<string, object> ResultDictionary => null;
        public Texture2D Texture => null;
    }
}
