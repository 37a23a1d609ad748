/*
 * Holds game-wide state in one lazily created instance: the current mode and play choice, the
 * sound setting, and one RankManager per mode. The constructor reads the sound preference from
 * PlayerPrefs and loads all five rank lists. Every mode-keyed method goes through GetRankMgr, so
 * an unlisted mode value falls back to the classic manager. Setting ConfigSound stores the choice,
 * changes the global AudioListener, and raises configSoundEventHandler.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.GameCenter;

public class Data {
    /// <summary>
    /// Subscribers get the new value each time ConfigSound is set, even when it equals the old one.
    /// </summary>
    public delegate void ConfigSoundDelegate(bool on);
    public event ConfigSoundDelegate configSoundEventHandler;

    public const string SOCIAL_APPLICATION_ID = "YOUR_SOCIAL_APPLICATION_ID";
    
    public const string TAG_Classic = "Classic";
    public const string TAG_Time = "Time";
    public const string TAG_TimeOut1 = "TimeOut1";
    public const string TAG_TimeOut2 = "TimeOut2";
    public const string TAG_TimeOut3 = "TimeOut3";

    public const string TAG_CONFIG_SOUND = "CONFIG SOUND";

    private bool config_sound;


    public enum Mode{ 
        CLASSIC=1, 
        TIME=2, 
        TIMEOUT1=3, 
        TIMEOUT2=4, 
        TIMEOUT3=5
    }

    public enum Play{ 
        Continue=1, 
        NewGame=2
    }

    /// <summary>
    /// Field initializers run before the constructor body, so these managers already exist when the
    /// constructor calls Load.
    /// </summary>
    RankManager classicRankMgr = new RankManager(TAG_Classic);
    RankManager timeRankMgr = new RankManager(TAG_Time);
    RankManager timeout1RankMgr = new RankManager(TAG_TimeOut1);
    RankManager timeout2RankMgr = new RankManager(TAG_TimeOut2);
    RankManager timeout3RankMgr = new RankManager(TAG_TimeOut3);

    


    /// <summary>
    /// Assigning ConfigSound here runs its setter, which writes the value back to PlayerPrefs and
    /// sets AudioListener. No handler can be attached yet, because the instance has not been
    /// returned.
    /// </summary>
    private Data() {
        GameMode = Mode.TIME;

        ClassicExit = false;

        // The default of 1 turns sound on when nothing is stored. Any positive stored value counts
        // as on; zero or a negative value counts as off.
        int i = PlayerPrefs.GetInt(TAG_CONFIG_SOUND, 1);
        if (i > 0) {
            ConfigSound = true;
        }
        else {
            ConfigSound = false;
        }

        Load();
    }
    private static Data s_instance = null;

    /// <summary>
    /// Creation has no locking. The first access builds the instance and loads every rank list.
    /// </summary>
    public static Data Instance {
        get {
            if (s_instance == null) {
                s_instance = new Data();
            }
            return s_instance;
        }
    }


    public Mode GameMode { get; set; }
    public Play PlayMode { get; set; }

    public bool ClassicExit { get; set; }

    /// <summary>
    /// For the three timeout modes, the label puts the RGBA hex of Color.yellow between "[#" and
    /// "]" before the number. Unlisted values get the classic tag.
    /// </summary>
    public string GetStringOfMode(Mode mode) {
        switch (mode) {
            case Mode.CLASSIC:
                return TAG_Classic;
            case Mode.TIME:
                return TAG_Time;
            case Mode.TIMEOUT1:
                return "Time Out[#" + ColorUtility.ToHtmlStringRGBA(Color.yellow) + "] 1";
            case Mode.TIMEOUT2:
                return "Time Out[#" + ColorUtility.ToHtmlStringRGBA(Color.yellow) + "] 2";
            case Mode.TIMEOUT3:
                return "Time Out[#" + ColorUtility.ToHtmlStringRGBA(Color.yellow) + "] 3";
            default:
                return TAG_Classic;
        }
    }

    /// <summary>
    /// Wraps past the last mode back to the first (TIMEOUT3 = 5 gives CLASSIC). The bound is
    /// TIMEOUT3, so a mode added after it needs this updated.
    /// </summary>
    public Mode NextMode(Mode mode) {
        int i = (int)mode;
        i += 1;
        if (i > (int)Mode.TIMEOUT3) {
            return Mode.CLASSIC; 
        }
        else {
            return (Mode)i;
        }
    }

    /// <summary>
    /// Mirrors NextMode: CLASSIC (1) minus one gives 0, which is below CLASSIC, so the result wraps
    /// to TIMEOUT3.
    /// </summary>
    public Mode PrevMode(Mode mode) {
        int i = (int)mode;
        i -= 1;
        if (i < (int)Mode.CLASSIC) {
            return Mode.TIMEOUT3;
        }
        else {
            return (Mode)i;
        }
    }

    public bool ConfigSound {
        get {
            return config_sound;
        }
        // Each set writes PlayerPrefs, so the preference persists without a separate save call.
        // Off both mutes and pauses the AudioListener; on restores volume 1 and unpauses.
        set {
            config_sound = value;
            if (value) {
                PlayerPrefs.SetInt(TAG_CONFIG_SOUND, 1);
                AudioListener.volume = 1;
                AudioListener.pause = false;
            }
            else {
                PlayerPrefs.SetInt(TAG_CONFIG_SOUND, 0);
                AudioListener.volume = 0;
                AudioListener.pause = true;
            }

            if(configSoundEventHandler!=null){
                configSoundEventHandler(config_sound);
            }
        }
    }

    /// <summary>
    /// A value outside the enum, such as (Mode)0, returns the classic manager.
    /// </summary>
    RankManager GetRankMgr(Mode mode) {
        switch (mode) {
            case Mode.CLASSIC:
                return classicRankMgr;
            case Mode.TIME:
                return timeRankMgr;
            case Mode.TIMEOUT1:
                return timeout1RankMgr;
            case Mode.TIMEOUT2:
                return timeout2RankMgr;
            case Mode.TIMEOUT3:
                return timeout3RankMgr;
            default:
                return classicRankMgr;
        }
    }

    /// <summary>
    /// Returns the Items list held by that mode's manager.
    /// </summary>
    public List<ResultItem> GetItemsOfRank(Mode mode) {
        RankManager rankMgr = GetRankMgr(mode);
        return rankMgr.Items;
    }
    


    public void Load() {
        classicRankMgr.Load();
        timeRankMgr.Load();
        timeout1RankMgr.Load();
        timeout2RankMgr.Load();
        timeout3RankMgr.Load();
    }


    /// <summary>
    /// Writes all five lists. Save(Mode) writes just one.
    /// </summary>
    public void Save() {
        classicRankMgr.Save();
        timeRankMgr.Save();
        timeout1RankMgr.Save();
        timeout2RankMgr.Save();
        timeout3RankMgr.Save();
    }

    public void Save(Mode mode) {
        var rankMgr = GetRankMgr(mode);
        rankMgr.Save();
    }

    /// <summary>
    /// Replaces the manager's Last entry only; adding to the ranking is done separately through
    /// AddResult.
    /// </summary>
    public void SetLastResult(Mode mode, ResultItem item) {
        var rankMgr = GetRankMgr(mode);
        rankMgr.Last = item;
    }

    public ResultItem GetLastResult(Mode mode) {
        var rankMgr = GetRankMgr(mode);
        return rankMgr.Last;
    }

    public int GetBestScore(Mode mode) {
        var rankMgr = GetRankMgr(mode);
        return rankMgr.BestScore;
    }
    
    public void AddResult(Mode mode, ResultItem item) {
        var rankMgr = GetRankMgr(mode);
        rankMgr.Add(item);
    }

    /// <summary>
    /// Each mode maps to a fixed leaderboard ID string; unlisted values get the classic ID.
    /// </summary>
    public string GetLeaderBoardID(Mode mode) {
        switch (mode) {
            case Mode.CLASSIC:
                return "1916";
            case Mode.TIME:
                return "1917";
            case Mode.TIMEOUT1:
                return "1918";
            case Mode.TIMEOUT2:
                return "1919";
            case Mode.TIMEOUT3:
                return "1920";
            default:
                return "1916";
        }
    }



}
