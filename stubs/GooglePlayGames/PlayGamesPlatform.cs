// Stand-in for Google Play Games: the platform initialises and activates, but nobody signs in
// (see UnityEngine.Social), so the leaderboard UI shows nothing.
using System;
using GooglePlayGames.BasicApi;

namespace GooglePlayGames.BasicApi
{
    public class PlayGamesClientConfiguration
    {
        public class Builder
        {
            public PlayGamesClientConfiguration Build() => new PlayGamesClientConfiguration();
        }
    }
}

namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        public static bool DebugLogEnabled { get; set; }
        public static PlayGamesPlatform Instance { get; private set; }

        public static void InitializeInstance(PlayGamesClientConfiguration configuration) => Instance = new PlayGamesPlatform();

        public static void Activate()
        {
            Instance = Instance ?? new PlayGamesPlatform();
            Console.WriteLine("play games: activated");
        }

        public void ShowLeaderboardUI(string leaderboardId) => Console.WriteLine("play games: ShowLeaderboardUI " + leaderboardId);
    }
}
