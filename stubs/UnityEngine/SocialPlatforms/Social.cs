// Stand-in for the engine's Social API as Play Games backs it: nobody signs in, so authentication
// and score reports call back false.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    public class LocalUser
    {
        public bool authenticated => false;

        public void Authenticate(Action<bool> callback)
        {
            Console.WriteLine("social: Authenticate -> false");
            callback?.Invoke(false);
        }
    }
}

namespace UnityEngine
{
    public static class Social
    {
        public static LocalUser localUser { get; } = new LocalUser();

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            Console.WriteLine("social: ReportScore " + score + " to " + board + " -> false");
            callback?.Invoke(false);
        }
    }
}
