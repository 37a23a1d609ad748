/*
 * Owns the game background sprites and hands their changes to a strategy chosen by game mode: the
 * classic one for CLASSIC, the timed one otherwise. OnEnable hooks the strategy's handlers to the
 * game manager's level and play-time events, which relies on Awake having built the strategy
 * first. TriggerChanged lets the strategy raise changeEventHandler to its listeners.
 */
using UnityEngine;

[AddComponentMenu("FruitsDash/UI/Background")]
public class UIBackground : MonoBehaviour
{
	public GameManager gameMgr = null;
	public PackedSpriteFade [] sprites = null;
		
	
	private UIBackgroundSub uiBackgroundSub;
	
	
	public delegate void ChangeDelegate(bool changed, int index);
	public event ChangeDelegate changeEventHandler;
	
	void Awake()
	{
		if (Data.Instance.GameMode == Data.Mode.CLASSIC) {
			uiBackgroundSub = new UIBackgroundSubClassic(this);
			
		} else {
			uiBackgroundSub = new UIBackgroundSubTime(this);
		}
	}

	void Start()
	{
	}
	
	void OnEnable()
	{
		gameMgr.nextLevelEventHandler += new GameManager.NextLevelDelegate(uiBackgroundSub.NextLevel);		
		gameMgr.playTimeEventHandler += new GameManager.PlayTimeDelegate(uiBackgroundSub.PlayTime);
	}
	
	void OnDisable()
	{
		gameMgr.nextLevelEventHandler -= new GameManager.NextLevelDelegate(uiBackgroundSub.NextLevel);		
		gameMgr.playTimeEventHandler -= new GameManager.PlayTimeDelegate(uiBackgroundSub.PlayTime);		
	}
	
	public void TriggerChanged(bool changed, int index)
	{
		if (changeEventHandler != null) {
			changeEventHandler(changed, index);
		}
	}
}
