/*
 * Runs the title screens as a stack of screen objects held by UIStack. Start puts the menu at the
 * root. Button handlers push further screens and record the chosen game mode and play mode in
 * Data. Escape and OnBack pop screens but never the root, and Escape at the root opens the quit
 * dialog. Each stack count event reaches StackCount, which reads the new top object's name and
 * uses it to choose the background fade, the music track and any Show message to send.
 */
using UnityEngine;
using System;

[AddComponentMenu("FruitsDash/UI/Title")]
public class UITitle : MonoBehaviour 
{
    [SerializeField] public UIStack uiStack;
    [SerializeField] public GameObject uiMenu;
    [SerializeField] public GameObject uiMode;
    [SerializeField] public GameObject uiPlay;
	[SerializeField] public GameObject uiScores;
	[SerializeField] public GameObject uiHow;
	[SerializeField] public GameObject uiQuitObj;
	[SerializeField] public GameObject uiMore;
	[SerializeField] public GameObject uiTimeOut;
    [SerializeField] public GameObject uiGree;
    /// <summary>
    /// Not serialized. Start fills it from uiQuitObj, and Update needs it before Escape can be
    /// handled at the root.
    /// </summary>
    UIQuit uiQuit;
    [SerializeField] public GameObject uiLoadingLevel;
    [SerializeField] public GameObject uiRanking;
	[SerializeField] public UIButton btnBack;
	[SerializeField] public UIButton btnGlobalScore;
	[SerializeField] public UIButton uiPlay_Continue;
	[SerializeField] public UIButton uiPlay_NewGame;
	[SerializeField] public PackedSpriteFade backgroundOfMenu;
	[SerializeField] public PackedSpriteFade backgroundOfHow;
	[SerializeField] public EffectFadeAudio bgmIntro01;
	[SerializeField] public EffectFadeAudio bgmIntro02;
	[SerializeField] public EffectFadeAudio bgmScore;
    [SerializeField] public UIDialog dlgGree;

    [SerializeField] public GameObject uiBackgroundMenuObj;
    [SerializeField] public PackedSprite[] uiSpritesAtPlatform;
    [SerializeField] public UIButton btnQuit;
    [SerializeField] public UIButton btnLinkStore;

    /// <summary>
    /// Subscribes on enable and unsubscribes on disable, so StackCount only runs while this
    /// component is active. The handler count stays balanced across repeated enable and disable
    /// cycles.
    /// </summary>
    private void OnEnable() 
	{
        uiStack.countEventHandler += StackCount;
    }
	
	private void OnDisable() 
	{
        uiStack.countEventHandler -= StackCount;
    }
	
	private void Start()
	{

        btnQuit.Hide(false);

        uiBackgroundMenuObj.transform.localPosition = new Vector3(24, 0, 0);

		btnBack.Hide(true);
		btnGlobalScore.Hide(true);
		btnGlobalScore.Hide(false);
        
        // Must run before the first Escape press at the root, because Update reads uiQuit.Visible.
        uiQuit = uiQuitObj.GetComponent<UIQuit>();

        // The menu becomes the only entry, so a stack count of 1 means the menu is on top
        // everywhere in this class.
        UIStack.Instance.Push(uiMenu, false);
	}
	
	void Update() 
	{
        // GetKeyDown is true only on the frame the key is pressed, so holding it acts once.
        if (Input.GetKeyDown(KeyCode.Escape) && UIManager.instance.blockInput == false)
		{
            // With more than one entry, Escape goes back one screen. At the root it opens the quit
            // dialog, and only if the dialog is not already showing.
            if (UIStack.Instance.Count > 1)
			{
                UIStack.Instance.Pop();
            }
			else 
			{
                if (!uiQuit.Visible) 
				{
                    uiQuit.Show();
                }
            }
        }

        // Runs every frame. At the root, the back button is hidden and reset to NORMAL, so it
        // comes back unpressed the next time a handler shows it.
        if (UIStack.Instance.Count == 1) 
		{
            btnBack.Hide(true);
            btnBack.SetControlState(UIButton.CONTROL_STATE.NORMAL);
        }
    }

	void OnBack()
	{
        // Keeps the menu root in place. The back button and OnCloseGameSocial can therefore never
        // empty the stack.
        if (UIStack.Instance.Count > 1) 
		{
            UIStack.Instance.Pop();
        }
    }
    
    void OpenURL(string url) 
	{
        // A null url opens nothing. OnLinkStoreInMenu leaves url null on iPhone, so its link does
        // nothing there.
        if (url != null) 
		{
            Application.OpenURL(url);
        }
    }
    
    /// <summary>
    /// Decisions depend on the GameObject names "Menu", "How", "Ranking" and "Loading", so renaming
    /// those objects changes behaviour. For example, pushing How over Menu starts fading the menu
    /// background out if it was fading in, and starts fading the How background in if it was OUT.
    /// </summary>
    void StackCount(int count, UIStack.State state) 
	{
        GameObject topObj = UIStack.Instance.Top();
        
        if (topObj.name.Equals("Menu")) 
		{
			// A fade in starts only from the OUT state, so repeated events do not restart a fade
			// that is already running.
			if (backgroundOfMenu.GetState() == PackedSpriteFade.State.OUT) 
			{
                backgroundOfMenu.Fade(PackedSpriteFade.State.FromOutToIn);
            }
        }
		else 
		{
            if (backgroundOfMenu.GetState() == PackedSpriteFade.State.FromOutToIn) 
			{
                backgroundOfMenu.Fade(PackedSpriteFade.State.FromInToOut);
            }
        }

        if (topObj.name.Equals("How")) 
		{
			if (backgroundOfHow.GetState() == PackedSpriteFade.State.OUT) 
			{
                backgroundOfHow.Fade(PackedSpriteFade.State.FromOutToIn);
            }
        }
		else 
		{
            if (backgroundOfHow.GetState() == PackedSpriteFade.State.FromOutToIn) 
			{
                backgroundOfHow.Fade(PackedSpriteFade.State.FromInToOut);
            }
        }
        
            // The Ranking screen gets the score track and a Show message. By then
            // OnLocalScoresInScore has already told it which list to use.
            if (topObj.name.Equals("Ranking")) 
			{
                SndPlayBgmScore();
                topObj.SendMessage("Show");
            }
			else if (topObj.name.Equals("Menu")) 
			{
                SndPlayBgmIntro_1();
            }
			else 
			{
                // Any screen other than Menu or Ranking keeps the second intro track going. It is
                // restarted only if it is not already playing, so moving between such screens does
                // not interrupt the music.
                if (!bgmIntro02.GetComponent<AudioSource>().isPlaying) 
				{
                    SndPlayBgmIntro_2();
                }
            }

        // The loading screen starts loading the chosen level as soon as it is on top.
        if (topObj.name.Equals("Loading"))
        {
            topObj.SendMessage("Show");
        }
    }
    
    /// <summary>
    /// Each of these three helpers fades exactly one track in and the other two out, so one track
    /// is audible at a time.
    /// </summary>
    void SndPlayBgmIntro_1() 
	{
        bgmIntro01.In();
        bgmIntro02.Out();
        bgmScore.Out();
    }
    
    void SndPlayBgmIntro_2() 
	{
        bgmIntro01.Out();
        bgmIntro02.In();
        bgmScore.Out();
    }
    
    void SndPlayBgmScore() 
	{
        bgmIntro01.Out();
        bgmIntro02.Out();
        bgmScore.In();
    }
	
	void OnPlayInMenu()
	{
        btnBack.Hide(false);
        // The back button is shown before the push because Update hides it only while the stack
        // count is 1.
        UIStack.Instance.Push(uiMode);
    }
    
    void OnScoresInMenu() 
	{
        btnBack.Hide(false);
        UIStack.Instance.Push(uiScores);
    }
    
    void OnHowInMenu() 
	{
        btnBack.Hide(false);
        UIStack.Instance.Push(uiHow);
    }

    void OnRankingMenu() 
	{

        if (Social.localUser.authenticated == false)
        {
            // Authentication runs asynchronously and opens the leaderboard only on success. The
            // PlayGamesPlatform call below runs whatever that result turns out to be.
            Social.localUser.Authenticate((bool success) =>
            {
                if (success)
                {
                    Social.ShowLeaderboardUI();
                }
            });
        }

        GooglePlayGames.PlayGamesPlatform.Instance.ShowLeaderboardUI();
    }
	
	void OnMoreInMenu()
	{
	}

    void OnLinkStoreInMenu()
    {
        string url = null;

        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
        }
        else if (Application.platform == RuntimePlatform.Android)
        {
            url = "https://play.google.com/store/apps/details?id=com.obrero.fruitdashfree";
        }
        else
        {
            url = "https://play.google.com/store/apps/details?id=com.obrero.fruitdashfree";
        }

        OpenURL(url);
    }

    void OnClassicInMode() 
	{
        // Pushing the Loading screen makes StackCount send it Show.
        UIStack.Instance.Push(uiLoadingLevel);

        Data.Instance.GameMode = Data.Mode.CLASSIC;
        uiPlay_Continue.Hide(true);
        uiPlay_NewGame.Hide(false);
        
        uiPlay_NewGame.Hide(false);
    }
    
    void OnTimeMode() 
	{
        UIStack.Instance.Push(uiLoadingLevel);

        Data.Instance.GameMode = Data.Mode.TIME;
        uiPlay_Continue.Hide(true);
        uiPlay_NewGame.Hide(false);
    }
    
    void OnTimeOutMode() 
	{
        // Opens the time-out submenu only. The game mode is set later by the 1, 2 and 3 minute
        // handlers.
        UIStack.Instance.Push(uiTimeOut);

        uiPlay_Continue.Hide(true);
        uiPlay_NewGame.Hide(false);
    }
    
    void On1MinuteModeInTimeOut() 
	{
        UIStack.Instance.Push(uiLoadingLevel);
        Data.Instance.GameMode = Data.Mode.TIMEOUT1;
    }
    
    void On2MinuteModeInTimeOut() 
	{
        UIStack.Instance.Push(uiLoadingLevel);
        Data.Instance.GameMode = Data.Mode.TIMEOUT2;
    }
    
    void On3MinuteModeInTimeOut() 
	{
        UIStack.Instance.Push(uiLoadingLevel);
        Data.Instance.GameMode = Data.Mode.TIMEOUT3;
    }
	

    void OnContinueInPlay() 
	{
        UIStack.Instance.Push(uiLoadingLevel);
        // Records whether the level should resume a saved game or start a new one.
        Data.Instance.PlayMode = Data.Play.Continue;
    }
    
    void OnStartInPlay() 
	{
        UIStack.Instance.Push(uiLoadingLevel);
        Data.Instance.PlayMode = Data.Play.NewGame;
    }
	
	void OnLocalScoresInScore()
	{
		btnBack.Hide(false);
		// Sets the local view on the ranking screen before the push, so the Show sent by
		// StackCount already uses it.
		uiRanking.SendMessage("SetGlobal", false);
        UIStack.Instance.Push(uiRanking);
    }

    void OnGlobalScoresInScore()
    {
        if (Social.localUser.authenticated == false)
        {
            Social.localUser.Authenticate((bool success) =>
            {
                if (success)
                {
                    Social.ShowLeaderboardUI();
                }
            });
        }

        GooglePlayGames.PlayGamesPlatform.Instance.ShowLeaderboardUI();
    }

    void OnShowGameSocial()
    {
        // An authenticated user goes straight to the dashboard. Otherwise the login screen is
        // pushed.
        if (GameSocialSingleton.Instance.IsUserAuthenticated())
            GameSocialSingleton.Instance.ShowDashBoard("YOUR_DASHBOARD_APP_ID", GameSocialSingleton.Instance.UserID);
        else
        {
            UIStack.Instance.Push(uiGree);
        }
    }

    void OnLoginGameSocial()
    {
        // OK and Cancel are hidden while the login is pending; the callback updates the note text
        // and shows them again.
        dlgGree.btnOk.Hide(true);
        dlgGree.btnCancel.Hide(true);

        GameSocialSingleton.Instance.Login((bool success) =>
        {
            if (success)
            {
                // After a successful login, the user name is shown in the note and the global
                // score button is revealed.
                dlgGree.note.Text = " [" + GameSocialSingleton.Instance.UserName + "] Login is completed.";

                btnGlobalScore.Hide(false);
            } else 
            {
                dlgGree.note.Text = "Login failed. Please try again later.";
            }
            dlgGree.btnOk.Hide(false);
            dlgGree.btnCancel.Hide(false);
        });
    }

    void OnCloseGameSocial()
    {
        OnBack();
    }
}
