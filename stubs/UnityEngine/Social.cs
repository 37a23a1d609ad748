// Stand-in for Unity's Social API and Analytics. There is no sign-in service here: the local user
// is never signed in and Authenticate answers false. Leaderboards and analytics only print.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    public interface IScore
    {
        string userID { get; }
        long value { get; }
    }

    public class LocalUser
    {
        public bool authenticated { get { return false; } }

        public void Authenticate(Action<bool> callback)
        {
            Console.WriteLine("Social: no sign-in service");
            callback(false);
        }
    }
}

namespace UnityEngine.SocialPlatforms.GameCenter
{
}

namespace UnityEngine
{
    public static class Social
    {
        public static LocalUser localUser = new LocalUser();

        public static void ShowLeaderboardUI() { Console.WriteLine("Social: leaderboard"); }
    }
}

namespace UnityEngine.Analytics
{
    public static class AnalyticsEvent
    {
        public static void GameStart(IDictionary<string, object> data) { Custom("GameStart", data); }

        public static void Custom(string name, IDictionary<string, object> data)
        {
            Console.WriteLine("Analytics " + name + ": " + string.Join(", ", data.Select(pair => pair.Key + "=" + pair.Value)));
        }
    }
}
