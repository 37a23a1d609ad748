/*
 * Lazily creates one shared object that forwards login, leaderboard, dashboard and user-identity
 * calls to a GameSocialSub held in sub. Instance builds it and runs Initialize once, which always
 * puts in a plain GameSocialSub. Those methods do nothing, so the user is never reported as
 * authenticated and the onComplete callbacks are never invoked.
 */
using UnityEngine;
using System;
using UnityEngine.SocialPlatforms;

public class GameSocialSingleton
{
    private static GameSocialSingleton instance;
    private GameSocialSub sub;
    
    public static GameSocialSingleton Instance
    {
        get
        {
            if (instance == null)
            {
                // Initialize runs right after construction, so sub is set before any forwarding
                // member can read it.
                instance = new GameSocialSingleton();
                instance.Initialize();
            }
            return instance;
        }
    }

    public void Initialize()
    {
        sub = new GameSocialSub();
    }

    public string UserID
    {
        get { return sub.UserID; }
    }
    
    public string UserName
    {
        get { return sub.UserName; }
    }

    public bool IsUserAuthenticated()
    {
        return sub.IsUserAuthenticated();
    }
    
    public void Login(Action<bool> onComplete)
    {
        sub.Login(onComplete);
    }

    public void ShowDashBoard(string application_id, string user_id)
    {
        sub.ShowDashBoard(application_id, user_id);
    }
    
    public void LoadScores(string leaderboard_id, Action<IScore[]> onComplete)
    {
        sub.LoadScores(leaderboard_id, onComplete);
    }

    public void ReportScore(string leaderboard_id, int point)
    {
        sub.ReportScore(leaderboard_id, point);
    }
}
