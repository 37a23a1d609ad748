/*
 * Drives the in-game heads-up display. On wake it picks one of four time gauges by game mode and
 * shows or hides the hint button, time sprite, score gauge, time gauge and level gauge to match.
 * OnEnable subscribes handlers to events of the game and score managers, with a different set per
 * mode. OnDisable removes the same set, so the two switches must stay in step. The handlers then
 * rewrite the level and score labels and move the gauges as the managers raise events.
 */
using UnityEngine;

[AddComponentMenu("FruitsDash/UI/HUD")]
public class UIHUD : MonoBehaviour {
	
	public SpriteText labelLevel = null;
	public SpriteText labelScore = null;
	public SpriteText labelBestScore = null;
	public UIProgressBar scoreGage = null;
	public UIProgressBar levelGage = null;
	
	/// <summary>
	/// Each timed mode has its own gauge in the scene; Awake copies the one matching the mode into
	/// timeGage, which EventPlayTimeBar then drives.
	/// </summary>
	public UIProgressBar timeModeGage = null;
	public UIProgressBar timeOut1Gage = null;
	public UIProgressBar timeOut2Gage = null;
	public UIProgressBar timeOut3Gage = null;
	public UIProgressBar timeGage = null;
	
	public ScoreManager scoreMgr = null;
	public GameManager gameMgr = null;
	public UIButton uiHint = null;
	public PackedSprite sprTime;
	public EZScreenPlacement uiTop;
	public EZScreenPlacement uiBottom;
	public GameObject uiLevel;
	

	
	public EffectFadeAudio sndWarning;
	/// <summary>
	/// True while the low-time warning is faded in; it keeps the In and Out calls of sndWarning
	/// paired.
	/// </summary>
	bool sndWarningPlay = false;
	
	bool save_uiHintControlIsEnabled = false;
	
	private void Awake() {
		// TIME, and any mode without its own case, share the default branch and use timeModeGage.
		switch(Data.Instance.GameMode)
		{
		case Data.Mode.TIME : 
		default : timeGage = timeModeGage; break;
		case Data.Mode.TIMEOUT1 : timeGage = timeOut1Gage; break;
		case Data.Mode.TIMEOUT2 : timeGage = timeOut2Gage; break;
		case Data.Mode.TIMEOUT3 : timeGage = timeOut3Gage; break;
		}
		
		// All four gauges are switched off first; the branches below switch the selected one back
		// on when the mode needs it.
		timeModeGage.gameObject.SetActiveRecursively(false);
		timeOut1Gage.gameObject.SetActiveRecursively(false);
		timeOut2Gage.gameObject.SetActiveRecursively(false);
		timeOut3Gage.gameObject.SetActiveRecursively(false);
		
		// Timeout modes have no hint button and no level gauge. TIME shows the time and level
		// gauges. Every other mode, such as CLASSIC, shows the score gauge instead of timers.
		if(Data.Instance.GameMode == Data.Mode.TIMEOUT1
			|| Data.Instance.GameMode == Data.Mode.TIMEOUT2
			|| Data.Instance.GameMode == Data.Mode.TIMEOUT3)
		{
			uiHint.Hide(true);
			sprTime.Hide(false);
			scoreGage.gameObject.SetActiveRecursively(false);
			timeGage.gameObject.SetActiveRecursively(true);
			levelGage.gameObject.SetActiveRecursively(false);
			switch(Data.Instance.GameMode)
			{
			case Data.Mode.TIMEOUT1 : timeGage.Text = "1 minutes"; break;
			case Data.Mode.TIMEOUT2 : timeGage.Text = "2 minutes"; break;
			case Data.Mode.TIMEOUT3 : timeGage.Text = "3 minutes"; break;
			default: timeGage.Text = string.Empty; break;
			}
			
			uiLevel.SetActiveRecursively(false);
		}
		else if(Data.Instance.GameMode == Data.Mode.TIME)
		{
			uiHint.Hide(false);
			sprTime.Hide(false);
			scoreGage.gameObject.SetActiveRecursively(false);
			timeGage.gameObject.SetActiveRecursively(true);
			levelGage.gameObject.SetActiveRecursively(true);
			timeGage.Text = string.Empty;
		}
		else
		{
			uiHint.Hide(false);
			sprTime.Hide(true);
			scoreGage.gameObject.SetActiveRecursively(true);
			timeGage.gameObject.SetActiveRecursively(false);
			levelGage.gameObject.SetActiveRecursively(false);
		}
	}
	
	/// <summary>
	/// Each handler added here must be removed in OnDisable by the same mode switch, or it stays in
	/// the manager's invocation list after the HUD is disabled.
	/// </summary>
	void OnEnable() {
		gameMgr.nextLevelEventHandler += EventNextLevel;
		scoreMgr.pointEventHandler += EventScore;
		switch(Data.Instance.GameMode) {
		case Data.Mode.CLASSIC : 
			scoreMgr.pointEventHandler += EventScoreBar;
			gameMgr.hintTimeEventHandler += EventHint;
			break;
			
		case Data.Mode.TIME : 
			gameMgr.playTimeEventHandler += EventPlayTimeBar;
			gameMgr.levelTimeEventHandler += EventLevelTimeBar;
			gameMgr.hintTimeEventHandler += EventHint;
			break;
			
		case Data.Mode.TIMEOUT1 :
		case Data.Mode.TIMEOUT2 :
		// Timeout modes only follow play time; they get no hint, level-time or score-bar events.
		case Data.Mode.TIMEOUT3 :
			gameMgr.playTimeEventHandler += EventPlayTimeBar;
			break;
		}
	}
	
	void OnDisable() {
		gameMgr.nextLevelEventHandler -= EventNextLevel;
		scoreMgr.pointEventHandler -= EventScore;
		switch(Data.Instance.GameMode) {
		case Data.Mode.CLASSIC : 
			scoreMgr.pointEventHandler -= EventScoreBar;
			gameMgr.hintTimeEventHandler -= EventHint;
			break;
			
		case Data.Mode.TIME :
			gameMgr.playTimeEventHandler -= EventPlayTimeBar;
			gameMgr.levelTimeEventHandler -= EventLevelTimeBar;
			gameMgr.hintTimeEventHandler -= EventHint;
			break;
		
		case Data.Mode.TIMEOUT1 :
		case Data.Mode.TIMEOUT2 :
		case Data.Mode.TIMEOUT3 :
			gameMgr.playTimeEventHandler -= EventPlayTimeBar;
			break;
		}
	}	

	private void Start() {
		// A visible hint button starts inactive; EventHint enables it when the game manager raises
		// its hint-time event.
		if(!uiHint.IsHidden()) {
			uiHint.controlIsEnabled = false;
		}
		
		if(Data.Instance.GameMode == Data.Mode.TIMEOUT1
			|| Data.Instance.GameMode == Data.Mode.TIMEOUT2
			|| Data.Instance.GameMode == Data.Mode.TIMEOUT3) {
			// In timeout modes the top bar moves to x -70; PositionOnScreen applies the changed
			// screenPos.
			Vector3 topPos = uiTop.screenPos;
			topPos.x = -70;
			uiTop.screenPos = topPos;
			uiTop.PositionOnScreen();
		}
		
		Vector3 bottomPos = uiBottom.screenPos;
		// Integer arithmetic places the bottom bar a tenth of the screen height up, e.g. 1334 px
		// gives 13340/100 = 133.
		bottomPos.y = (Screen.height*10)/100;
		uiBottom.screenPos = bottomPos;
		uiBottom.PositionOnScreen();
	}
	
	void EventHint( bool active ) {
		uiHint.controlIsEnabled = active;
	}
	
	void EventNextLevel( int level, bool flagLevelUp ) {
		// D3 pads to three digits, so level 7 shows as 007.
		labelLevel.Text = string.Format("{0:D3}", level);
	}
	
	void EventScore( int pointInLevel, int goalPointInLevel, int playerPoint, int bestPoint ) {
		// D8 pads to eight digits, so 1234 shows as 00001234.
		labelScore.Text = string.Format("{0:D8}", playerPoint);
		labelBestScore.Text = string.Format("{0:D8}", bestPoint);
	}
	
	void EventScoreBar( int pointInLevel, int goalPointInLevel, int playerPoint, int bestPoint ) {
		// Fraction of the level goal reached, e.g. 45 of 150 points gives 0.3.
		float value = (float)pointInLevel / goalPointInLevel;
		// The gauge is rewritten only when it moves by more than 0.01. Zero is always written so
		// the bar empties when the level count resets.
		if( Mathf.Abs(scoreGage.Value - value) > 0.01f || value == 0.0f) {
			scoreGage.Value = value;
		}
	}
	
	void EventPlayTimeBar( float current, float max) {
		float value = current / max;
		// As with the score bar, small changes are skipped but reaching zero is always written.
		if( Mathf.Abs(timeGage.Value - value) > 0.01f || value <= Mathf.Epsilon) {
			timeGage.Value = value;
			// The warning has hysteresis: it fades in below 0.15 and fades out only above 0.2 or
			// at zero. For example, 0.14 starts it, 0.18 keeps it and 0.21 stops it. The zero test
			// comes first so an empty gauge fades the sound out instead of taking the below-0.15
			// branch.
			if(sndWarningPlay == true && timeGage.Value <= Mathf.Epsilon) {
				sndWarningPlay = false;
				sndWarning.Out();
			}
			else if(sndWarningPlay == false && timeGage.Value < 0.15f) {
				sndWarningPlay = true;
				sndWarning.In();
			}
			else if(sndWarningPlay == true && timeGage.Value > 0.2f) {
				sndWarningPlay = false;
				sndWarning.Out();
			}
		}
	}
	
	void EventLevelTimeBar( float current, float max) {
		// The level gauge shows the complement, e.g. current 30 of max 120 gives 1 - 0.25 = 0.75.
		float value = 1.0f - (current / max);
		// Unlike the other bars there is no zero exception, so a change of 0.01 or less is never
		// written.
		if( Mathf.Abs(levelGage.Value - value) > 0.01f) {
			levelGage.Value = value;
		}
	}
}
