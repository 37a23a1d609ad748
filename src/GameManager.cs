/*
 * Runs one play session of a block-matching board. Awake pools block, gem and effect prefabs,
 * prepares the deck and picks a sub-manager for the game mode. A delayed start coroutine then
 * restores or resets the level and calls NextLevel followed by Shuffle. Each frame reads input
 * only in PLAY, LateUpdate forwards timing to the sub-manager, and table events go to the same
 * sub-manager. Every state change passes through SetState, which informs the sub-manager and
 * subscribers, and the progress held as a "last result" is copied into stored results on disable
 * or restart. Interstitial and rewarded video ads are loaded and retried here, and closing the
 * rewarded video drives the REWARDED state that Update turns into a level-keeping restart or a
 * pause.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Diagnostics;
using System.Collections.Generic;

using GoogleMobileAds;
using GoogleMobileAds.Api;

using GooglePlayGames;
using GooglePlayGames.BasicApi;

[AddComponentMenu("FruitsDash/GameManager")]
public class GameManager : MonoBehaviour
{
   
    /// <summary>
    /// Seconds counted in PLAY between ad reload checks; LateUpdate counts retryAdsTime down from
    /// this value and resets it on reaching zero.
    /// </summary>
    private const float TIME_ADS_RETRY = 11;
    private float retryAdsTime = TIME_ADS_RETRY;
    public State state;
    /// <summary>
    /// Set true only by the rewarded callback and cleared by ShowRewarded before each showing;
    /// Update reads it in REWARDED to choose between continuing the level and pausing.
    /// </summary>
    private bool isRewardRewardedVideo = false;

    public delegate void StateDelegate(State state);
    public event StateDelegate stateEventHandler;
    public delegate void ShuffleDelegate(int level);
    public event ShuffleDelegate shuffleEventHandler;
    public delegate void NextLevelDelegate(int level, bool flagLevelUp);
    public event NextLevelDelegate nextLevelEventHandler;
    public delegate void ReachGoalPointDelegate();
    public event ReachGoalPointDelegate reachGoalPointEventHandler;
    public delegate void LevelCompleteDelegate();
    public event LevelCompleteDelegate levelCompleteEventHandler;
    public delegate void TimeOverDelegate();
    public event TimeOverDelegate timeOverEventHandler;
    public delegate void GameOverDelegate();
    public event GameOverDelegate gameOverEventHandler;
    public delegate void HintTimeDelegate(bool active);
    public event HintTimeDelegate hintTimeEventHandler;
    /// <summary>
    /// Both time events pass remaining and maximum seconds and are raised only through
    /// TriggerPlayTimeEventHandler and TriggerLevelTimeEventHandler.
    /// </summary>
    public delegate void PlayTimeDelegate(float remainTime, float maxTime);
    public event PlayTimeDelegate playTimeEventHandler;
    public event PlayTimeDelegate levelTimeEventHandler;
    /// <summary>
    /// Reuses the parameterless time-over signature; Complete_LevelTimeOver raises it before the
    /// level advances.
    /// </summary>
    public event TimeOverDelegate levelTimeOverEventHandler;
    /// <summary>
    /// REWARDED lasts only until the next Update, which always leaves it for PLAY or PAUSE.
    /// </summary>
    public enum State
    {
        PAUSE = 0,
        PLAY = 1,
        REWARDED = 2
    }
    /// <summary>
    /// Number of instances pre-created for each block and gem prefab when Awake builds the pools.
    /// </summary>
    private const int COUNT_OF_CACHED_BLOCK_AT_START = 16;
    public Block[] cachedBlocks;
    public Gem[] cachedGems;
    public BlocksDeck blocksDeck;
    public Table table = null;
    public UIToastMessage uiToastMessage = null;
    public UIGame uiGame = null;
    public UILoadingLevel uiLoadingLevel = null;

    public EffectBubble effectBubble = null;
    public UIToastMessage ToastMessage;
    /// <summary>
    /// Mask with only the Block and Gem layers; it is built in Awake and handed to SelectedBlocks
    /// for hit tests.
    /// </summary>
    private int layerMaskBlockGem;
    public GameObject catchedEffectSelected;

    [HideInInspector]
    public SelectedBlocks selectedBlocks;
    public EffectHint effectHint = null;

    /// <summary>
    /// Chosen in Awake by game mode; it receives state changes, per-frame updates, table events,
    /// time additions and hint-timer resets.
    /// </summary>
    private GameManagerSub gameMgrSub = null;
    /// <summary>
    /// NextLevel increments this before anything uses it, so 0 means no level has been entered and
    /// the first level played is 1.
    /// </summary>
    private int level = 0;

    public int Level
    { get { return level; } }

    public GameObject catchedEffectTime;
    public UIHide uiHideOfHUD;

    /// <summary>
    /// Where the current touch began; UpdateInput measures swipes from here.
    /// </summary>
    private Vector2 startPositionOfTouch = Vector2.zero;
    /// <summary>
    /// Minimum drag distance for a swipe, one twentieth of screen height, so 96 pixels on a
    /// 1920-pixel-high screen.
    /// </summary>
    private float touchSwipeMin;

    private RewardBasedVideoAd rewardBasedVideo;
    private InterstitialAd interstitial;
    private AdRequest request;

    void Awake()
    {
        // Taken from the screen height once in Awake, so the threshold follows the device's pixel
        // size.
        touchSwipeMin = Screen.height / 20.0f;

        // Runs from Awake until OnDestroy, where its whole elapsed seconds become the analytics
        // PlayTime value.
        GameSw = new Stopwatch();
        GameSw.Start();

        // Pools are filled before the table receives blocks, so spawning during setup draws on
        // pre-created instances.
        foreach (Block blk in cachedBlocks)
        {
            ObjectPoolManager.Instance.New(blk.gameObject, COUNT_OF_CACHED_BLOCK_AT_START); 
        }

        foreach (Gem gem in cachedGems)
        {
            ObjectPoolManager.Instance.New(gem.gameObject, COUNT_OF_CACHED_BLOCK_AT_START);
        }

        ObjectPoolManager.Instance.New(catchedEffectSelected, 6);

        // Hit tests done by SelectedBlocks see only objects on these two layers.
        layerMaskBlockGem = LayerMaskHelper.OnlyIncluding( new int[] { LayerMask.NameToLayer("Block"), LayerMask.NameToLayer("Gem")   });

        blocksDeck.Clear();

        // The deck was just cleared, so the table starts with whatever Clear leaves active.
        table.SetBlocks(blocksDeck.Active);
        table.SetGems(cachedGems);

        switch (Data.Instance.GameMode)
        {
            case Data.Mode.CLASSIC:
                gameMgrSub = new GameManagerSubClassic(this, table);
                break;
            case Data.Mode.TIME:
                gameMgrSub = new GameManagerSubTime(this, table);
                break;
            case Data.Mode.TIMEOUT1:
                gameMgrSub = new GameManagerSubTimeOut(this, table);
                // Each timeout mode sets a fixed play-time limit of 60, 120 or 180 seconds.
                gameMgrSub.SetPlayTimeMax(60f);
                break;
            case Data.Mode.TIMEOUT2:
                gameMgrSub = new GameManagerSubTimeOut(this, table);
                gameMgrSub.SetPlayTimeMax(120f);
                break;
            case Data.Mode.TIMEOUT3:
                gameMgrSub = new GameManagerSubTimeOut(this, table);
                gameMgrSub.SetPlayTimeMax(180f);
                // TIMEOUT3 begins with every block in the deck, so the table is handed the active
                // set again after MakeAllBlocks.
                blocksDeck.MakeAllBlocks();
                table.SetBlocks(blocksDeck.Active);
                break;
        }

        selectedBlocks = new SelectedBlocks(this, table, layerMaskBlockGem);
        effectHint = new EffectHint();


        // The game mode goes to Unity Analytics with the game-start event.
        Dictionary<string, object> param = new Dictionary<string, object>();
        param.Add("GameMode", Data.Instance.GameMode);
        UnityEngine.Analytics.AnalyticsEvent.GameStart(param);
    }

    private void OnEnable()
    {
        // Paired with the removal in OnDisable so table events reach this object only while it is
        // enabled.
        table.triggerEventHandler += EventTable;
    }

    private void OnDisable()
    {
        table.triggerEventHandler -= EventTable;
       
        // Disabling also stores the last result, so progress is kept when the scene goes away.
        SaveDataFromLastToFile();
    }

    void Start()
    {
        GameObject an = GameObject.FindGameObjectWithTag("Analytics");
      
        // Start subscribes seven handlers to the shared rewarded-video instance; OnDestroy removes
        // the same seven.
        this.rewardBasedVideo = RewardBasedVideoAd.Instance;

        this.rewardBasedVideo.OnAdLoaded += this.HandleRewardBasedVideoLoaded;
        this.rewardBasedVideo.OnAdFailedToLoad += this.HandleRewardBasedVideoFailedToLoad;
        this.rewardBasedVideo.OnAdOpening += this.HandleRewardBasedVideoOpened;
        this.rewardBasedVideo.OnAdStarted += this.HandleRewardBasedVideoStarted;
        this.rewardBasedVideo.OnAdRewarded += this.HandleRewardBasedVideoRewarded;
        this.rewardBasedVideo.OnAdClosed += this.HandleRewardBasedVideoClosed;
        this.rewardBasedVideo.OnAdLeavingApplication += this.HandleRewardBasedVideoLeftApplication;

        // Both ads are requested before play begins, so one may be ready by the first level
        // change.
        RequestRewardedVideo();
        RequestInterstitial();
        
        // UpdateInput tracks a single start position, and one-finger input keeps that position
        // tied to one touch.
        Input.multiTouchEnabled = false;

        if (table == null)
        {
           UnityEngine.Debug.LogError("table must not null");
        }

        // Started by name; Restart's StopAllCoroutines can cancel it if it is still waiting.
        StartCoroutine("DoStart");
    }

    void OnDestroy()
    {
        // Releases the current interstitial before the analytics stop event is sent.
        interstitial.Destroy();

        this.rewardBasedVideo.OnAdLoaded -= this.HandleRewardBasedVideoLoaded;
        this.rewardBasedVideo.OnAdFailedToLoad -= this.HandleRewardBasedVideoFailedToLoad;
        this.rewardBasedVideo.OnAdOpening -= this.HandleRewardBasedVideoOpened;
        this.rewardBasedVideo.OnAdStarted -= this.HandleRewardBasedVideoStarted;
        this.rewardBasedVideo.OnAdRewarded -= this.HandleRewardBasedVideoRewarded;
        this.rewardBasedVideo.OnAdClosed -= this.HandleRewardBasedVideoClosed;
        this.rewardBasedVideo.OnAdLeavingApplication -= this.HandleRewardBasedVideoLeftApplication;

        GameSw.Stop();

        // Integer division gives whole seconds; 65432 ms logs as 65.
        UnityEngine.Debug.Log("StopGame2 = " + GameSw.ElapsedMilliseconds/1000);

        string eventName = "GameStop";

        Dictionary<string, object> param = new Dictionary<string, object>();
        param.Add("PlayTime", GameSw.ElapsedMilliseconds/1000);
        UnityEngine.Analytics.AnalyticsEvent.Custom(eventName, param);
      
    }

    /// <summary>
    /// Waits four seconds of scaled time before setting up the level. In Continue mode it restores
    /// level, score and bonus from the mode's last result; otherwise it sets the level to 0.
    /// Because NextLevel then increments the level, a saved level 3 resumes play at level 4.
    /// </summary>
    IEnumerator DoStart()
    {
        yield return new WaitForSeconds(4);
       
        ScoreManager.Instance.BestPoint = Data.Instance.GetBestScore(Data.Instance.GameMode);

        if (Data.Instance.PlayMode == Data.Play.Continue)
        {
            ResultItem lastResult = Data.Instance.GetLastResult(Data.Instance.GameMode);
            level = lastResult.level;
            // The deck gets back the blocks of every level up to the one NextLevel enters.
            blocksDeck.MakeBlocksUntil(level + 1);
            table.SetBlocks(blocksDeck.Active);
            ScoreManager.Instance.PlayerPoint = lastResult.score;
            ScoreManager.Instance.BonusPoint = lastResult.bonusScore;
            UnityEngine.Debug.Log("GameManager Continue Level :" + level);
        }
        else {
            level = 0;
        }

        // The game starts paused, so Update reads no input until some caller sets PLAY.
        SetState(State.PAUSE);

        // Resets the chain counter that CalculatePointByRemoveLine continues from.
        table.sumOfRemoveLines = 0;
        gameMgrSub.Clear();
        NextLevel();
        Shuffle();
    }


    #region Pause & Resume
    /// <summary>
    /// Setting timeScale to 0 also halts WaitForSeconds coroutines and the deltaTime countdown in
    /// LateUpdate.
    /// </summary>
    public void Pause()
    {
        uiGame.Show(UIGame.Type.MENUS);
        SetState(State.PAUSE);
        Time.timeScale = 0;
    }

    /// <summary>
    /// Reverses Pause: it hides the menu, returns to PLAY and restores normal time.
    /// </summary>
    void Resume()
    {
        uiGame.Hide();
        SetState(State.PLAY);
        Time.timeScale = 1;
    }
    #endregion
    #region Restart
    /// <summary>
    /// Stops pending coroutines such as a waiting shuffle, then saves the last result. With
    /// remainlevel false the level, chain counter and scores all go to zero. With true the scores
    /// stay and the level is decremented so NextLevel re-enters the same level: level 5 becomes 4
    /// and then 5 again. Hints, selection and sub-manager timers are cleared, and the deck is
    /// rebuilt before the table gets its blocks.
    /// </summary>
    public void Restart(bool remainlevel)
    {
        StopAllCoroutines();
        uiGame.Hide();
        SaveDataFromLastToFile();

        if (!remainlevel)
        {
            level = 0;
            table.sumOfRemoveLines = 0;
            Time.timeScale = 1;
            ScoreManager.Instance.PlayerPoint = 0;
            ScoreManager.Instance.BonusPoint = 0;
        }
        else {

            table.sumOfRemoveLines = 0;
            Time.timeScale = 1;
            // Undoes the increment NextLevel will make.
            level--;
        }

        effectHint.Clear();
        selectedBlocks.Clear();
        gameMgrSub.Clear();
        gameMgrSub.ClearTimeOfHint();
        TriggerHintTimeEventHandler(false);

        // The deck is emptied in both cases and then refilled by mode and by kept level.
        blocksDeck.Clear();

        if (Data.Instance.GameMode == Data.Mode.TIMEOUT3)
        {
            blocksDeck.MakeAllBlocks();
        }

        if (remainlevel)
        {
            // The deck gets back the blocks of every level up to the continued one, level + 1 here.
            blocksDeck.MakeBlocksUntil(level + 1);
        }

        table.SetBlocks(blocksDeck.Active);

        // Always called in this order, with the level raised first and the board refilled after.
        NextLevel();
        Shuffle();
   
    }

    public void Restart()
    {
        Restart(false);
    }


    #endregion

    #region  LevelComplete TimeOver
    /// <summary>
    /// If the next level brings a new fruit, the coroutine shows it before advancing; otherwise
    /// time is restored and the level advances at once.
    /// </summary>
    public void NextLevelAfterComplete()
    {
        if (!uiGame.IsHidden())
        {
            uiGame.Hide();
        }

        if (IsAddFruit())
        {
            StartCoroutine("DoNextLevelAfterComplete");
        }
        else {
            Time.timeScale = 1;
            NextLevel();
            Shuffle();
        }

    }

    IEnumerator DoNextLevelAfterComplete()
    {
        // The new-fruit screen stays up for UINewFruit.DELAY_TIME seconds of scaled time.
        uiGame.Show(UIGame.Type.NEW_FRUIT);
        yield return new WaitForSeconds(UINewFruit.DELAY_TIME);
        uiGame.Hide();

        // GetNewBlock looks up level + 1 before NextLevel increments, so the fruit added belongs
        // to the level about to start.
        blocksDeck.Add(GetNewBlock().blocks);
        table.SetBlocks(blocksDeck.Active);

        Time.timeScale = 1;
        NextLevel();
        Shuffle();
    }

    /// <summary>
    /// Pauses behind the complete screen; advancing comes later through NextLevelAfterComplete.
    /// </summary>
    public void LevelComplete()
    {

        uiGame.Show(UIGame.Type.COMPLETE_LEVEL);
        SetState(State.PAUSE);

        if (levelCompleteEventHandler != null)
        {
            levelCompleteEventHandler();
        }

    }

    /// <summary>
    /// Same pattern as LevelComplete but shows the time-over screen and raises
    /// timeOverEventHandler.
    /// </summary>
    public void Complete_TimeOver()
    {
        uiGame.Show(UIGame.Type.COMPLETE_TIME_OVER);
        SetState(State.PAUSE);

        if (timeOverEventHandler != null)
        {
            timeOverEventHandler();
        }

    }

    /// <summary>
    /// Unlike the other endings it shows no result screen. It pauses, notifies, hides any UI and
    /// lets the coroutine advance the level without NextLevel or Shuffle, so the current board
    /// stays in place.
    /// </summary>
    public void Complete_LevelTimeOver()
    {
        SetState(State.PAUSE);

        if (levelTimeOverEventHandler != null)
        {
            levelTimeOverEventHandler();
        }

        if (!uiGame.IsHidden())
        {
            uiGame.Hide();
        }
        StartCoroutine("DoLevelTimeOver");
    }

    IEnumerator DoLevelTimeOver()
    {

        // A new fruit for level + 1 is shown and added to the deck before the level number
        // changes.
        if (IsAddFruit())
        {
            uiGame.Show(UIGame.Type.NEW_FRUIT);
            yield return new WaitForSeconds(UINewFruit.DELAY_TIME);
            uiGame.Hide();

            blocksDeck.Add(GetNewBlock().blocks);
            table.SetBlocks(blocksDeck.Active);

        }
        else {
            yield return new WaitForSeconds(0);
        }

        // The level rises here directly, so NextLevel's interstitial, point goal and bubble effect
        // are skipped. The event is flagged as a level-up for listeners.
        level++;
        TriggerNextLevelEventHandler(Level, true);
        // Sub-manager level time restarts before play resumes.
        gameMgrSub.ResetLevelTime();

        SetState(State.PLAY);
    }
    #endregion

    /// <summary>
    /// isResume is false only when the previous state was REWARDED, so the sub-manager can tell a
    /// return from a rewarded video apart from an ordinary change. Entering PLAY resets the chain
    /// counter, which means scoring chains never span a pause.
    /// </summary>
    public void SetState(State state)
    {
        bool isResume = this.state != State.REWARDED;//동영상 시청후 게임 다시 시작인지 확인
        this.state = state;

        if (this.state == State.PLAY)
        {
            table.sumOfRemoveLines = 0;
        }
        gameMgrSub.SetState(this.state, isResume);

        if (stateEventHandler != null)
        {
            stateEventHandler(state);
        }

    }


    /// <summary>
    /// Stores an unsaved last result for the current mode with the current level, score, bonus and
    /// time. It then reports score plus bonus to the leaderboard picked by mode. Because saved is
    /// false, the next SaveDataFromLastToFile copies this entry.
    /// </summary>
    public void SaveDataToLast(int playerPoint, int bonus)
    {
        ResultItem lastResult = new ResultItem();
        lastResult.saved = false;
        lastResult.level = this.Level;
        lastResult.score = playerPoint;
        lastResult.bonusScore = bonus;
        lastResult.date = ResultItem.GetCurrentTime();
        Data.Instance.SetLastResult(Data.Instance.GameMode, lastResult);

        string LEADERBOARD_ID = string.Empty;
        switch (Data.Instance.GameMode) {
            case Data.Mode.CLASSIC:LEADERBOARD_ID = "YOUR_LEADERBOARD_ID_CLASSIC";break;
            case Data.Mode.TIME: LEADERBOARD_ID = "YOUR_LEADERBOARD_ID_TIME"; break;
            case Data.Mode.TIMEOUT1: LEADERBOARD_ID = "YOUR_LEADERBOARD_ID_TIMEOUT1"; break;
            case Data.Mode.TIMEOUT2: LEADERBOARD_ID = "YOUR_LEADERBOARD_ID_TIMEOUT2"; break;
            case Data.Mode.TIMEOUT3: LEADERBOARD_ID = "YOUR_LEADERBOARD_ID_TIMEOUT3"; break;
         }

        PlayGamesPlatform.Instance.ReportScore(playerPoint+bonus, LEADERBOARD_ID, (bool success) =>
        {
            if (success) {};
        });

    }

    /// <summary>
    /// Copies the last result into the mode's result list at most once. Entries already saved or at
    /// level 0 are skipped; otherwise the entry is marked saved and persisted, so the OnDisable
    /// call after a Restart adds no duplicate.
    /// </summary>
    private void SaveDataFromLastToFile()
    {
        ResultItem lastResult = Data.Instance.GetLastResult(Data.Instance.GameMode);

        if (lastResult.saved || lastResult.level == 0)
        {
            return;
        }

        Data.Instance.AddResult(Data.Instance.GameMode, lastResult);
        lastResult.saved = true;
        Data.Instance.SetLastResult(Data.Instance.GameMode, lastResult);
        Data.Instance.Save(Data.Instance.GameMode);
    }

    /// <summary>
    /// Public, so other components can read the session time.
    /// </summary>
    public Stopwatch GameSw;

    void Update()
    {
        // Input is read only in PLAY, so pause screens and the delayed start ignore touches.
        if (state == State.PLAY)
        {
            UpdateInput();
        }

        // Each branch moves the state away from REWARDED, so this runs once per closed video. A
        // received reward restarts with level and scores kept and resumes play; otherwise the
        // loading UI is shown and the game pauses.
        if (state == State.REWARDED)
        {
            if (isRewardRewardedVideo)
            {
                Restart(true);
                SetState(State.PLAY);
            }
            else {
                uiLoadingLevel.Show();
                SetState(State.PAUSE);
            }
        }
    }

    void LateUpdate()
    {
        if (state == State.PLAY)
        {
            // deltaTime is scaled, so the countdown advances only while time runs.
            retryAdsTime -= Time.deltaTime;

            if (retryAdsTime <= 0)
            {
                retryAdsTime = TIME_ADS_RETRY;
                StartCoroutine("DoRetryAds");
            }

            // Sub-manager timing runs only during PLAY.
            gameMgrSub.Update();
        }
    }

    /// <summary>
    /// An interstitial that is not loaded is destroyed and replaced, since RequestInterstitial
    /// builds a new instance. The rewarded video is a shared instance and is only asked to load
    /// again.
    /// </summary>
    IEnumerator DoRetryAds()
    {
        yield return new WaitForSeconds(0.1f);

        if (!interstitial.IsLoaded())
        {
            interstitial.Destroy();
            RequestInterstitial();
        }

        if (!rewardBasedVideo.IsLoaded())
        {
            RequestRewardedVideo();
        }
    }


    public void UpdateInput()
    {
        if (Input.touchCount > 0)
        {
            // A Began touch records its start and hit-tests a selection. Later phases act only
            // when something is selected, and only a Moved touch beyond touchSwipeMin counts as a
            // swipe.
            foreach (Touch touch in Input.touches)
            {
                if (touch.phase == TouchPhase.Began)
                {
                    startPositionOfTouch = touch.position;
                    selectedBlocks.Hit(touch.position);
                }
                else if (selectedBlocks.Count > 0)
                {

                     if (touch.phase == TouchPhase.Moved && touchSwipeMin < Vector2.Distance(startPositionOfTouch, touch.position))
                    {
                        UnityEngine.Debug.Log("Swipe");

                        // The first selected block is the anchor whose neighbour the swipe picks.
                        Block blk = selectedBlocks.GetBlock(0);
                        Block nextBlock = null;

                        float swipeDistX = (startPositionOfTouch.x - touch.position.x);
                        float swipeDistY = (startPositionOfTouch.y - touch.position.y);

                        // The larger axis wins. From (100,100) to (180,130), |dx| 80 beats |dy| 30
                        // and x grew, so the right neighbour is chosen.
                        if (Mathf.Abs(swipeDistX) > Mathf.Abs(swipeDistY))
                        {
                            if (startPositionOfTouch.x < touch.position.x)
                            {
                                nextBlock = table.GetNeighborBlockAtNode(blk.Node, Table.Neighbor.RIGHT);
                            }
                            else {
                                nextBlock = table.GetNeighborBlockAtNode(blk.Node, Table.Neighbor.LEFT);
                            }

                        }
                        else {
                            if (startPositionOfTouch.y < touch.position.y)
                            {
                                nextBlock = table.GetNeighborBlockAtNode(blk.Node, Table.Neighbor.UP);
                            }
                            else {
                                nextBlock = table.GetNeighborBlockAtNode(blk.Node, Table.Neighbor.DOWN);
                            }
                        }

                        // The neighbour lookup may return null, for example at the table's edge,
                        // and then nothing is added.
                        if (nextBlock != null)
                        {
                            selectedBlocks.Add(nextBlock.gameObject);
                        }
                    }
                }
            }
        }
        else if (Input.GetMouseButtonDown(0))
        {
            UnityEngine.Debug.Log("GameManager Input.GetMouseButtonDown(0) is true");
            UnityEngine.Debug.Log("GameManager Input.mousePosition : " + Input.mousePosition);
            selectedBlocks.Hit(Input.mousePosition);

        }

    }


    /// <summary>
    /// Uses the same hintable-block list as OnHint; an empty list means no move remains.
    /// </summary>
    public bool CheckNoMoreMove()
    {
        List<Block> blocks = table.GetHintableBlocks();

        if (blocks.Count > 0)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Pauses behind the no-more-move screen and raises the game-over event.
    /// </summary>
    public void NoMoreMove()
    {
        SetState(State.PAUSE);
        uiGame.Show(UIGame.Type.NO_MORE_MOVE);

        if (gameOverEventHandler != null)
        {
            gameOverEventHandler();
        }
    }

    /// <summary>
    /// The reward flag is cleared before showing, so only a reward granted during this showing
    /// counts. Without a loaded video the player gets a toast and a full restart from level 0.
    /// </summary>
    public void ShowRewarded()
    {
        uiGame.Hide();
        uiHideOfHUD.Hide(false);

        if (rewardBasedVideo.IsLoaded())
        {
            isRewardRewardedVideo = false;
            rewardBasedVideo.Show();
        }
        else {
            this.ToastMessage.Show("Network Disconnected");
            Restart();
        }
    }

    /// <summary>
    /// Pauses first; the shake happens two scaled seconds later.
    /// </summary>
    public void ShakeBlocks()
    {
        SetState(State.PAUSE);

        StartCoroutine("DoShakeBlocks");
    }

    IEnumerator DoShakeBlocks()
    {
        yield return new WaitForSeconds(2);
        table.ShakeBlocks();
    }

    /// <summary>
    /// Chain numbers continue from table.sumOfRemoveLines, so lines in one call get successive
    /// indices. With sumOfRemoveLines 2 and two lines, the indices are 3 and 4. The multiplier is
    /// the index clamped to 1 through TIMES_MAX_OF_REMOVE_LINE. Each line's score effect rises five
    /// units above the collider centre of its middle block.
    /// </summary>
    public void CalculatePointByRemoveLine(List<RemoveLine> lines)
    {

      // Only read here; this method does not write the counter back.
      int index = table.sumOfRemoveLines;

        foreach (RemoveLine r in lines)
        {
			index++;
            UnityEngine.Debug.Log("totalCountOfRemoveLineOnTurn : "+ index);

            int point = ScoreManager.Instance.GetPointOfRemoveLine(level, r.Count, index);
            int multi = Mathf.Clamp(index, 1, ScoreManager.TIMES_MAX_OF_REMOVE_LINE);

            Block mid = r.GetBlockAtCenter();

            r.point = point * multi;
            r.effectPosition = mid.GetComponent<Collider>().bounds.center;
            r.effectScale = ScoreManager.Instance.GetScaleFrom(r.Count, index);
            r.effectColor = mid.scoreColor;
            r.effectDelayTime = mid.delayTimeOfEffectScore;
              
            ScoreManager.Instance.PlayEffect(r.point, r.effectPosition+ new Vector3(0,+5,0), r.effectColor, r.effectScale, r.effectDelayTime);
        }
    }

    /// <summary>
    /// Returns whether an ad was shown, so callers can tell a shown ad from one that was not ready.
    /// </summary>
    public bool ShowInterstitial()
    {

        if (this.interstitial.IsLoaded())
        {
            this.interstitial.Show();
            return true;
        }
        else
        {
            print("interstitial loaded fail");
            return false;
        }

    }

    /// <summary>
    /// Increments the level, then shows an interstitial on levels 4, 7, 10 and so on, because the
    /// condition needs level % 3 == 1 and excludes level 1. After that it sets the point goal,
    /// clears the remove-deck counts, plays the bubble effect and notifies with flagLevelUp false.
    /// </summary>
    public void NextLevel()
    {

        level++;

        if (level != 1 && (level % 3 == 1))
        {
             if (this.interstitial.IsLoaded())
                ShowInterstitial();
        }

        ScoreManager.Instance.CreatePoint(this.Level);
        RemoveDeck.Instance.ClearBlockCount();
        effectBubble.Play();

        UnityEngine.Debug.Log("GameManager NextLevel level:" + this.Level + " sumPoint:" + ScoreManager.Instance.PointInLevel + " goalPoint:" + ScoreManager.Instance.GoalPointInLevel);

        TriggerNextLevelEventHandler(Level, false);

    }

    /// <summary>
    /// Notifies listeners, resets the chain counter, stops table coroutines and removes every
    /// block. It then forces a garbage collection and refills the board through the table's Shuffle
    /// after two scaled seconds.
    /// </summary>
    public void Shuffle()
    {
        TriggerShuffleEventHandler(Level);
        table.sumOfRemoveLines = 0;
        table.StopAllCoroutines();
        table.RemoveAllBlocks();

        System.GC.Collect();
        System.GC.WaitForPendingFinalizers();

        StartCoroutine("DoShuffle");
        UnityEngine.Debug.Log("GameManager Shuffle");
    }

    IEnumerator DoShuffle()
    {
        // Started by name, so Restart's StopAllCoroutines cancels a refill that is still pending.
        yield return new WaitForSeconds(2);
        table.Shuffle();
    }
    
    public bool IsAddFruit()
    {
        BlocksByLevel bs  = GetNewBlock();
        if (bs == null) return false;
        
        return true;
    }

    /// <summary>
    /// Returns the first deck entry whose level equals level + 1, or null if none matches; at level
    /// 2 it looks for entry 3.
    /// </summary>
    public BlocksByLevel GetNewBlock()
    {
        foreach (BlocksByLevel bs in blocksDeck.newBlocksByLevel)
        {
            if (bs.level.Equals(level + 1))
            {
                return bs;
            }
        }

        return null;
    }

    /// <summary>
    /// Resets the hint timer and highlights one hintable block chosen at random with a pooled
    /// selection effect. effectHint later calls OnHintFickerComplete on this object. With no
    /// hintable block it ends the game through NoMoreMove, and in both cases the hint event is
    /// turned off.
    /// </summary>
    private void OnHint()
    {
        gameMgrSub.ClearTimeOfHint();
        List<Block> blks = table.GetHintableBlocks();

        if (blks.Count > 0)
        {
            Block blk = blks[UnityEngine.Random.Range(0, blks.Count)];

            GameObject go = ObjectPoolManager.Instance.Spawn(catchedEffectSelected);
            effectHint.Add(go, blk.transform.position, gameObject, "OnHintFickerComplete");

        }
        else  {
            NoMoreMove();
        }

        TriggerHintTimeEventHandler(false);
    }

    private void OnHintFickerComplete(GameObject sender)
    {
        // Releases the effect that finished flickering from effectHint's list.
        effectHint.Remove(sender);
    }

     public void EventTable(TableEventParam param)
     {

         UnityEngine.Debug.Log("GameManager EventTable event:" + param.eventType);

         // Table events are logged and handed unchanged to the mode's sub-manager.
         gameMgrSub.EventTable(param);
     }


    public void TriggerReachGoalPoint()
    {
        if (reachGoalPointEventHandler != null)
        {
            reachGoalPointEventHandler();
        }
    }

    public void TriggerShuffleEventHandler(int level)
    {
        if (shuffleEventHandler != null)
        {
            shuffleEventHandler(level);
        }
    }

    public void TriggerNextLevelEventHandler(int level, bool flagLevelUp)
    {
        if (nextLevelEventHandler != null)
        {
            nextLevelEventHandler(level, flagLevelUp);
        }
    }

    public void TriggerPlayTimeEventHandler(float remainTime, float maxTime)
    {
        if (playTimeEventHandler != null)
        {
            playTimeEventHandler(remainTime, maxTime);
        }
    }

    public void TriggerLevelTimeEventHandler(float remainTime, float maxTime)
    {
        if (levelTimeEventHandler != null)
        {
            levelTimeEventHandler(remainTime, maxTime);
        }
    }

    /// <summary>
    /// A request to show the hint is forwarded only while an interstitial is loaded; turning it off
    /// is always forwarded.
    /// </summary>
    public void TriggerHintTimeEventHandler(bool active)
    {
        if (hintTimeEventHandler != null)
        {
            if (active)
            {
                if (interstitial.IsLoaded())
                {
                    hintTimeEventHandler(active);
                }

            }
            else {
                hintTimeEventHandler(active);
            }
            
        }
    }

    public void AddTime(float sec)
    {
        gameMgrSub.AddTime(sec);
    }

    /// <summary>
    /// Adds time like the one-argument overload, then plays a pooled time effect five units above
    /// the position at z = -12. The shown amount is sec truncated, so 2.7 seconds shows 2.
    /// </summary>
    public void AddTime(float sec, bool effect, Vector3 effectPosition)
    {
        gameMgrSub.AddTime(sec);

        GameObject go = ObjectPoolManager.Instance.Spawn(catchedEffectTime);

        Vector3 pos = effectPosition;
        pos.y += 5;
        pos.z = -12;

        go.transform.position = pos;

        EffectScoreParam param = new EffectScoreParam();
        param.TYPE = EffectScoreParam.Type.TIME;
        param.Point = (int)sec;
        param.Color = Color.yellow;
        param.Scale = 0.4f;

        // SetParam must reach the effect before Play so it plays with these settings.
        go.SendMessage("SetParam", param);
        go.SendMessage("Play");

    }

    #region google infeed
    public void HandleRewardBasedVideoLoaded(object sender, EventArgs args)
    {
        MonoBehaviour.print("HandleRewardBasedVideoLoaded event received");
    }

    public void HandleRewardBasedVideoFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        MonoBehaviour.print("HandleRewardBasedVideoFailedToLoad event received with message: " + args.Message);
    }

    public void HandleRewardBasedVideoOpened(object sender, EventArgs args)
    {
        MonoBehaviour.print("HandleRewardBasedVideoOpened event received");
    }

    public void HandleRewardBasedVideoStarted(object sender, EventArgs args)
    {
        MonoBehaviour.print("HandleRewardBasedVideoStarted event received " +uiGame);
    }

    /// <summary>
    /// Requests the next video, then enters REWARDED; Update resolves that state next frame using
    /// the flag set by the rewarded callback.
    /// </summary>
    public void HandleRewardBasedVideoClosed(object sender, EventArgs args)
    {
        MonoBehaviour.print("HandleRewardBasedVideoClosed event received " + uiGame);
        RequestRewardedVideo();
        SetState(State.REWARDED);
        MonoBehaviour.print("HandleRewardBasedVideoClosed event received2 " + uiGame);
    }

    public void HandleRewardBasedVideoRewarded(object sender, Reward args)
    {
        string type = args.Type;
        double amount = args.Amount;

        MonoBehaviour.print("HandleRewardBasedVideoRewarded event received for " + amount.ToString() + " " + type);

        isRewardRewardedVideo = true;
    }

    public void HandleRewardBasedVideoLeftApplication(object sender, EventArgs args)
    {
        MonoBehaviour.print("HandleRewardBasedVideoLeftApplication event received");
    }
    #endregion

    #region Interstitial callback handlers

    /// <summary>
    /// Each call builds a new InterstitialAd with its own handlers. Its callers destroy the
    /// previous instance first, so only the newest one is kept in the field.
    /// </summary>
    public void RequestInterstitial()
    {
        string adUnitId = "YOUR_INTERSTITIAL_AD_UNIT_ID";

        // Create an interstitial.
        this.interstitial = new InterstitialAd(adUnitId);

        // Create an empty ad request.
        this.request = new AdRequest.Builder().Build();

        // Load the interstitial with the request.
        this.interstitial.LoadAd(request);

        this.interstitial.OnAdClosed += this.HandleAdClosed;
        this.interstitial.OnAdFailedToLoad += this.HandleAdFailedToLoad;
    }

    private void RequestRewardedVideo()
    {

        string adUnitId = "YOUR_REWARDED_VIDEO_AD_UNIT_ID";

        AdRequest request = new AdRequest.Builder().Build();
        this.rewardBasedVideo.LoadAd(request, adUnitId);

  
    }

    /// <summary>
    /// Detaches from the closed ad, destroys it and requests a new one so another may be ready
    /// later.
    /// </summary>
    private void HandleAdClosed(object sender, EventArgs e)
    {
        interstitial.OnAdClosed -= this.HandleAdClosed;
        interstitial.OnAdFailedToLoad -= this.HandleAdFailedToLoad;
        this.interstitial.Destroy();
        this.RequestInterstitial();
    }

    /// <summary>
    /// Unlike HandleAdClosed, no new request is made here; reloading is left to DoRetryAds.
    /// </summary>
    private void HandleAdFailedToLoad(object sender, EventArgs e)
    {
        interstitial.OnAdClosed -= this.HandleAdClosed;
        interstitial.OnAdFailedToLoad -= this.HandleAdFailedToLoad;
        this.interstitial.Destroy();
    }
#endregion

}
