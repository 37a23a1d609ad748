// Stand-in for the Play Games plug-in (a sign-in and leaderboard service, not rebuilt): nobody is
// signed in, so a reported score answers false, and the leaderboard screen only prints.
using System;

namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        public static PlayGamesPlatform Instance { get; } = new PlayGamesPlatform();

        public void ReportScore(long score, string leaderboardId, Action<bool> callback)
        {
            Console.WriteLine("Play Games: score " + score + " not reported to " + leaderboardId + " (not signed in)");
            callback(false);
        }

        public void ShowLeaderboardUI() { Console.WriteLine("Play Games: leaderboards"); }

        public void ShowLeaderboardUI(string leaderboardId) { Console.WriteLine("Play Games: leaderboard " + leaderboardId); }
    }
}

namespace GooglePlayGames.BasicApi
{
}
