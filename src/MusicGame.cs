/*
 * Plays the game-screen music as fade-in and fade-out clips driven by game and background events.
 * Awake picks the main-track list for the current mode, Start fades the chosen track in, and the
 * handlers wired in OnEnable swap it for level-complete, time-over or game-over music. The main
 * track comes back when UIBackground raises its change event, which its background strategies do
 * on new levels. It also comes back when sound is switched on and the track is not already
 * playing.
 */
using UnityEngine;


[AddComponentMenu("FruitsDash/Gem")]
public class MusicGame : MonoBehaviour
{
	public GameManager gameMgr = null;
	public UIBackground uiBackground = null;
	public EffectFadeAudio [] sndmMinsInClassic = null;
	public EffectFadeAudio [] sndMainsInTime = null;
	public EffectFadeAudio [] sndMainsInTimeOut = null;
	public EffectFadeAudio sndLevelComplete = null;
	public EffectFadeAudio sndTimeOver = null;
	public EffectFadeAudio sndGameOver = null;
	
	private EffectFadeAudio [] selectedSndMains = null;
	
	private EffectFadeAudio activeSndMains = null;
	private int indexInSndMains = 0;
	
	private bool isPlaying = false;

	void Awake()
	{
		// CLASSIC always starts at its first track; the timed modes pick a random one, since
		// Random.Range with ints excludes the upper bound and so yields 0 to Length-1.
		switch(Data.Instance.GameMode) {
		case Data.Mode.CLASSIC:
			selectedSndMains = sndmMinsInClassic;
			indexInSndMains = 0;
			break;
			
		case Data.Mode.TIME:
			selectedSndMains = sndMainsInTime;
			indexInSndMains = Random.Range(0, sndMainsInTime.Length);
			break;
			
		case Data.Mode.TIMEOUT1:
		case Data.Mode.TIMEOUT2:
		case Data.Mode.TIMEOUT3:	
			selectedSndMains = sndMainsInTimeOut;
			indexInSndMains = Random.Range(0, sndMainsInTimeOut.Length);
			break;
		}
	}
	
	void OnEnable()
	{
		Data.Instance.configSoundEventHandler += new Data.ConfigSoundDelegate(EventSound);
		gameMgr.nextLevelEventHandler += new GameManager.NextLevelDelegate(EventNextLevel);
		gameMgr.reachGoalPointEventHandler += new GameManager.ReachGoalPointDelegate(EventReachGoalPoint);
		gameMgr.timeOverEventHandler += new GameManager.TimeOverDelegate(EventTimeOver);
		gameMgr.gameOverEventHandler += new GameManager.GameOverDelegate(EventGameOver);
		uiBackground.changeEventHandler += new UIBackground.ChangeDelegate(EventChangeBackground);
	}
	
	void OnDisable()
	{
		// Removing a newly built delegate still detaches the handler added in OnEnable, since
		// delegates compare equal by target and method.
		Data.Instance.configSoundEventHandler -= new Data.ConfigSoundDelegate(EventSound);
		gameMgr.nextLevelEventHandler -= new GameManager.NextLevelDelegate(EventNextLevel);
		gameMgr.reachGoalPointEventHandler -= new GameManager.ReachGoalPointDelegate(EventReachGoalPoint);
		gameMgr.timeOverEventHandler -= new GameManager.TimeOverDelegate(EventTimeOver);
		gameMgr.gameOverEventHandler -= new GameManager.GameOverDelegate(EventGameOver);
		uiBackground.changeEventHandler -= new UIBackground.ChangeDelegate(EventChangeBackground);
	}
	
	// Use this for initialization
	void Start () 
	{
		selectedSndMains[indexInSndMains].In();
		isPlaying = true;
	}
	
	void EventNextLevel(int level, bool flagLevelUp)
	{		
		// Fades out the level-complete, time-over or game-over music only while it is still playing.
		if (sndLevelComplete.GetComponent<AudioSource>().isPlaying) {
			sndLevelComplete.Out();
		}
		
		if (sndTimeOver.GetComponent<AudioSource>().isPlaying) {
			sndTimeOver.Out();
		}
		
		if (sndGameOver.GetComponent<AudioSource>().isPlaying) {
			sndGameOver.Out();
		}
				
		isPlaying = false;
	}
	
	void EventReachGoalPoint()
	{
		// The level-complete clip replaces the main track; the main track returns through
		// EventChangeBackground when the next level begins.
		selectedSndMains[indexInSndMains].Out();		
		sndLevelComplete.In();
	}
	
	void EventTimeOver()
	{
		selectedSndMains[indexInSndMains].Out();
		sndTimeOver.In();
		isPlaying = false;
	}
	
	void EventGameOver()
	{
		selectedSndMains[indexInSndMains].Out();
		sndGameOver.In();
		isPlaying = false;
	}
	
	void EventChangeBackground(bool changed, int index)
	{
		if (changed) {
			indexInSndMains++;
		}
		
		// Wraps the index: with three tracks, index 2 plus a change gives 3 % 3 = 0, the first
		// track again.
		indexInSndMains %= selectedSndMains.Length;
		
		Debug.Log("EventChangeBackground indexInSndMains:" + indexInSndMains);
		
		if (!selectedSndMains[indexInSndMains].GetComponent<AudioSource>().isPlaying) {			
			selectedSndMains[indexInSndMains].In();
		}
	}
	
	void EventSound(bool on)
	{
		Debug.Log("MusicGame EventSound:" + on);
		
		if (on) { 
			if (!selectedSndMains[indexInSndMains].GetComponent<AudioSource>().isPlaying) {			
				selectedSndMains[indexInSndMains].In();
			}
		}
	}
}
