/*
 * Base social backend whose defaults report an unauthenticated user and ignore every request;
 * subclasses override the virtual methods.
 */
using UnityEngine;
using System;
using UnityEngine.SocialPlatforms;

public class GameSocialSub
{
    /// <summary>
    /// Defaults returned by UserID and UserName until a subclass writes these protected fields.
    /// </summary>
    protected string userId = "no id";    
    protected string userName = "noname";
    
    public string UserID
    {
        get { return userId; }
    }
    
    public string UserName
    {
        get { return userName; }
    }
    
    public virtual void Initialize()
    {
    }
    
    public virtual bool IsUserAuthenticated()
    {
        return false;
    }

    public virtual void Login(Action<bool> onComplete)
    {
    }

    public virtual void ShowDashBoard(string application_id, string user_id)
    {
    }
    
    public virtual void LoadScores(string leaderboard_id, Action<IScore[]> onComplete)
    {
    }

    public virtual void ReportScore(string leaderboard_id, int point)
    {
    }
}
