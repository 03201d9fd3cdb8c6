/*
 * Wraps the Facebook Unity SDK in static helpers for app requests, a score leaderboard, profile
 * pictures, score posting and link sharing. Each public operation checks FB.IsLoggedIn and, when
 * needed, first logs in with read permissions, and the score features then also ask for the
 * publish permission. The steps are chained through callbacks: a failed login or score post ends
 * the chain with false or null, while a failed score query yields an empty array. All results
 * arrive asynchronously through the three delegate types. Initialize activates the app on both of
 * its paths and registers a handler that pauses game time while the SDK hides the game.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using com.fenvito.blackbox.Framework.Core;
using com.fenvito.blackbox.Gameplay.Leaderboard;
using Facebook.Unity;
using UnityEngine;

namespace com.fenvito.blackbox.Gameplay.Socials
{
    public class FacebookConnector
    {
        /// <summary>
        /// Receives whether a login, request, score post or share succeeded.
        /// </summary>
        public delegate void FacebookConnectorDelegate(bool success);

        /// <summary>
        /// Receives the leaderboard entries: null when a login or the score post failed, and an
        /// empty array when the score query itself failed.
        /// </summary>
        public delegate void FacebookConnectorLeaderboardDelegate(LeaderboardItemData[] result);

        /// <summary>
        /// Receives the downloaded picture, or null when the Graph API call reports an error.
        /// </summary>
        public delegate void FacebookConnectorPictureDelegate(Texture2D texture);

        /// <summary>
        /// Permission names passed to the SDK login calls; PublishActions is also the one looked up
        /// in the current access token.
        /// </summary>
        private const string PublicProfile = "public_profile";
        private const string Email = "email";
        private const string UserFriends = "user_friends";
        private const string PublishActions = "publish_actions";

        /// <summary>
        /// When the SDK is already initialized, OnInitComplete is called directly, so app
        /// activation happens on both paths; OnHideUnity is registered only through FB.Init.
        /// </summary>
        public static void Initialize()
        {
            if (!FB.IsInitialized)
            {
                FB.Init(OnInitComplete, OnHideUnity);
            }
            else
            {
                OnInitComplete();
            }
        }

        /// <summary>
        /// Sends the request at once when logged in; otherwise it first logs in with read
        /// permissions, sends only if that succeeds, and reports false if it does not.
        /// </summary>
        public static void GameRequest(string message, string title, FacebookConnectorDelegate callback)
        {
            if (FB.IsLoggedIn)
            {
                AppRequest(message, title, callback);
            }
            else
            {
                LoginWithReadPermissions(success =>
                {
                    if (success)
                        AppRequest(message, title, callback);
                    else
                        callback(false);
                });
            }
        }

        private static void AppRequest(string message, string title, FacebookConnectorDelegate callback)
        {
            // Only the message and title are set; the other request options are passed as null or
            // as an empty string.
            FB.AppRequest(
                message,
                null,
                null,
                null,
                null,
                string.Empty,
                title,
                result =>
                {
                    // Success is judged only by the presence of a request ID, so a null result or
                    // a result without an ID is reported as false.
                    if (result == null || result.RequestID == null)
                    {
                        callback(false);
                    }
                    else
                    {
                        callback(true);
                    }
                });
        }

        /// <summary>
        /// True exactly when LoadLeaderboard can go straight to GetScores without showing any login
        /// prompt.
        /// </summary>
        public static bool CanLoadLeaderboard()
        {
            return FB.IsLoggedIn && HasPublishActions();
        }

        public static void LoadLeaderboard(string score, FacebookConnectorLeaderboardDelegate callback)
        {
            // Chain run after a read login: ask for the publish permission, post the score, then
            // query the scores; any failing step delivers null instead of continuing. Calling it
            // with true skips the read login and starts at the publish step.
            FacebookConnectorDelegate loginCallback = success =>
            {
                if (success)
                {
                    LoginWithPublishPermissions(loginSuccess =>
                    {
                        if (loginSuccess)
                        {
                            SetScore(score, scoreSuccess =>
                            {
                                if (scoreSuccess)
                                {
                                    GetScores(callback);
                                }
                                else
                                {
                                    callback(null);
                                }
                            });
                        }
                        else
                        {
                            callback(null);
                        }
                    });
                }
                else
                {
                    callback(null);
                }
            };
            // Logged in with publish permission: only the query runs, and the score is not posted.
            // Logged in without it: the publish login, post and query run. Not logged in: the
            // whole chain runs, starting with the read login.
            if (FB.IsLoggedIn)
            {
                if (HasPublishActions())
                {
                    GetScores(callback);
                }
                else
                {
                    loginCallback(true);
                }
            }
            else
            {
                LoginWithReadPermissions(loginCallback);
            }
        }

        private static bool HasPublishActions()
        {
            // Dereferences the current access token, so callers check FB.IsLoggedIn first or call
            // it right after a login result.
            return AccessToken.CurrentAccessToken.Permissions.Contains(PublishActions);
        }

        public static void LoadUserPicture(string userId, Vector2 size, FacebookConnectorPictureDelegate callback)
        {
            // Builds the Graph path for the picture; for example userId "123" and size (100, 100)
            // give "/123/picture?width=100&height=100".
            var url = string.Format("/{0}/picture?width={1}&height={2}", userId, size.x, size.y);
            FB.API(
                url,
                HttpMethod.GET,
                result =>
                {
                    if (result.Error != null)
                        callback(null);
                    else
                        callback(result.Texture);
                });
        }

        /// <summary>
        /// Posts only when already logged in with the publish permission and never prompts a login;
        /// the outcome is discarded.
        /// </summary>
        public static void PostScore(string score)
        {
            if (FB.IsLoggedIn && HasPublishActions())
            {
                SetScore(score, success => { });
            }
        }

        public static void ShareScreenshot(string path, string caption, FacebookConnectorDelegate callback)
        {
            // A failed read login is forwarded as false; a successful one goes on to share.
            FacebookConnectorDelegate loginCallback = success =>
            {
                if (!success)
                {
                    callback(success);
                    return;
                }

                PostScreenshot(path, caption, callback);
            };
            if (FB.IsLoggedIn)
            {
                PostScreenshot(path, caption, callback);
            }
            else
            {
                LoginWithReadPermissions(loginCallback);
            }
        }

        private static void GetScores(FacebookConnectorLeaderboardDelegate callback)
        {

            // Requests the app's scores with the score and user fields in a single GET.
            FB.API("/app/scores?fields=score,user.limit(30)", HttpMethod.GET, result =>
            {
                // Every path ends by converting this list, so an error or a missing "data" entry
                // gives an empty array, never null.
                List<LeaderboardItemData> scores = new List<LeaderboardItemData>();
                if (result.Error != null)
                {
                    callback(scores.ToArray());
                    return;
                }
                // The response is expected to carry a "data" list whose items are dictionaries.
                var scoresList = result.ResultDictionary["data"] as IList;
                if (scoresList == null)
                {
                    callback(scores.ToArray());
                    return;
                }
                foreach (var obj in scoresList)
                {
                    // Each entry always gets its score string; UserId and UserName are filled only
                    // when a "user" dictionary is present, and are otherwise left unset.
                    var entry = obj as IDictionary<string, object>;
                    var score = new LeaderboardItemData
                    {
                        Score = entry["score"].ToString() ?? "0",
                    };
                    if (entry.ContainsKey("user"))
                    {
                        var user = entry["user"] as IDictionary<string, object>;
                        score.UserId = user["id"].ToString() ?? string.Empty;
                        score.UserName = user["name"].ToString() ?? string.Empty;
                    }
                    scores.Add(score);
                }
                callback(scores.ToArray());
            });
        }

        /// <summary>
        /// Posts the score as the form field "score" to the current user's scores; the callback
        /// receives true when the response has no error.
        /// </summary>
        private static void SetScore(string score, FacebookConnectorDelegate callback)
        {
            var scoreData = new Dictionary<string, string>();
            scoreData["score"] = score;
            FB.API("/me/scores", HttpMethod.POST, result =>
            {
                if (result.Error == null)
                {
                    callback(true);
                }
                else
                {
                    callback(false);
                }
            }, scoreData);
        }

        private static void PostScreenshot(string path, string caption, FacebookConnectorDelegate callback)
        {
            // Shares the link held by the LinksKeeper singleton, with an empty title and
            // description and no photo.
            FB.ShareLink(new Uri(ScriptableSingleton<LinksKeeper>.Instance.ShareLink), string.Empty, string.Empty, null,
                result =>
                {
                    // A cancelled dialog or a non-empty error gives false; any other result gives
                    // true, whether or not a post ID came back.
                    if (result.Cancelled || !string.IsNullOrEmpty(result.Error))
                    {
                        callback(false);
                    }
                    else if (!string.IsNullOrEmpty(result.PostId))
                    {
                        callback(true);
                    }
                    else
                    {
                        callback(true);
                    }
                });
        }

        /// <summary>
        /// Requests the read permissions; success needs no error, a returned token and
        /// FB.IsLoggedIn all at once.
        /// </summary>
        private static void LoginWithReadPermissions(FacebookConnectorDelegate callback)
        {
            FB.LogInWithReadPermissions(new List<string> {PublicProfile, Email, UserFriends}, result =>
            {
                if (result.Error != null)
                {
                    callback(false);
                    return;
                }
                if (result.AccessToken == null || !FB.IsLoggedIn)
                {
                    callback(false);
                    return;
                }
                callback(true);
            });
        }

        private static void LoginWithPublishPermissions(FacebookConnectorDelegate callback)
        {
            // Success is taken from whether the token now holds the publish permission, so
            // declining it reports false even when there is no error.
            FB.LogInWithPublishPermissions(new List<string> {PublishActions}, result =>
            {
                if (result.Error != null)
                {
                    callback(false);
                    return;
                }
                callback(HasPublishActions());
            });
        }

        private static void OnInitComplete()
        {
            FB.ActivateApp();
        }

        private static void OnHideUnity(bool isGameShown)
        {
            // When the SDK hides the game (isGameShown false) scaled time stops at 0, and it
            // resumes at 1 when the game is shown again.
            Time.timeScale = isGameShown ? 1 : 0;
        }
    }
}
