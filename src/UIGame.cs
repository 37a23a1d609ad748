/*
 * Drives the in-game overlay. It scales itself to the screen, shows the HUD after four seconds,
 * and on the first LateUpdate shows a mode-specific help panel once. It also opens and closes the
 * menu, level-complete and new-fruit panels. Show locks HUD input and remembers the opened panel,
 * so Hide can close that same panel and unlock input. Escape pauses the game only when no panel is
 * open and UIManager is not blocking input. The sound buttons follow the sound setting through its
 * change event.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("FruitsDash/UI/Game")]
public class UIGame : MonoBehaviour
{
	public enum Type
	{
		MENUS,
		COMPLETE_LEVEL,
		COMPLETE_TIME_OVER,
		COMPLETE_NO_MORE_MOVE,
		NEW_FRUIT,
		NO_MORE_MOVE,
	}
	
	public GameManager gameMgr = null;
	
	public GameObject uiHUDobj = null;
	public GameObject uiHelpObj = null;
	
	public GameObject uiMenuObj = null;
	public GameObject uiLevelCompleteObj = null;
	public GameObject uiNewFruitObj = null;
	public GameObject uiNoMoreMoveObj = null;
	
	private GameObject selectedUI = null;
	
	public UIButton uiSoundOff = null;
	public UIButton uiSoundOn = null;
	
	public UIInputLock uiLockInputInHUD;
	public UIScrollList uiHowScroll = null;
	
	private bool visible = false;
	private bool showHelpOnce = true;
	
	void OnEnable()
	{
		Data.Instance.configSoundEventHandler += new Data.ConfigSoundDelegate(EventSoundButton);
	}
	
	void OnDisable()
	{
		Data.Instance.configSoundEventHandler -= new Data.ConfigSoundDelegate(EventSoundButton);
	}

	// Use this for initialization
	void Start () 
	{
		//for scaler
		float targetAspect = 0.6f;
		// Scales by the ratio of the screen aspect to a 0.6 width-to-height target: a 720x1280
		// screen gives 0.5625 / 0.6 = 0.9375.
		float windowaspect = ((float)Screen.width)/Screen.height;
		
		float newScale = windowaspect / targetAspect;
		gameObject.transform.localScale = new Vector3(newScale, newScale, 1);
		

		StartCoroutine("DoStart", 4f);
	}
	
	IEnumerator DoStart()
	{
		yield return new WaitForSeconds(4f);
		uiHUDobj.SetActiveRecursively(true);
	}
	
	IEnumerator DoShowHelp()
	{
		// Disabling this component stops Update and LateUpdate, so Escape can't pause while help
		// shows; the coroutine keeps running and re-enables the component afterwards.
		enabled = false;
		
		uiHelpObj.SetActiveRecursively(true);
		
		switch(Data.Instance.GameMode) {
		case Data.Mode.CLASSIC:
			uiHowScroll.ScrollPosition = 0.0f;
			Debug.Log("uiHowScroll.ScrollPosition = 0.0f");
			break;
		
		case Data.Mode.TIME:
			uiHowScroll.ScrollPosition = 0.6f;
			Debug.Log("uiHowScroll.ScrollPosition = 0.6");
			break;
		
		case Data.Mode.TIMEOUT1:
		case Data.Mode.TIMEOUT2:
		case Data.Mode.TIMEOUT3:
			uiHowScroll.ScrollPosition = 1.0f;
			Debug.Log("uiHowScroll.ScrollPosition = 1.0f");
			break;
		}
		
		
		
		yield return new WaitForSeconds(4f);
		uiHelpObj.SetActiveRecursively(false);
		
		enabled = true;
	}
	
	void Update()
	{
		if (Input.GetKey(KeyCode.Escape) && !UIManager.instance.blockInput && !visible) {
			gameMgr.Pause();
		}
	}
	
	void LateUpdate()
	{
		if (showHelpOnce) {
			showHelpOnce = false;
			StartCoroutine("DoShowHelp", 4f);
		}
	}
	
	public void Show(Type type)
	{
		visible = true;
		uiLockInputInHUD.LockInput();
		
		switch(type) {
		case Type.MENUS:
			selectedUI = uiMenuObj;
			break;
		
		case Type.COMPLETE_LEVEL:
			selectedUI = uiLevelCompleteObj;
			break;
			
		case Type.COMPLETE_TIME_OVER:
			selectedUI = uiLevelCompleteObj;
			break;
		
		case Type.COMPLETE_NO_MORE_MOVE:
			selectedUI = uiLevelCompleteObj;
			break;
			
		case Type.NEW_FRUIT:
			selectedUI = uiNewFruitObj;
			break;
			
		case Type.NO_MORE_MOVE:
			selectedUI = uiLevelCompleteObj;
			break;
		}		
		
		selectedUI.SetActiveRecursively(true);
		
		if (type == Type.MENUS) {
			// The menu shows only one of the two sound buttons, so they are set to match the
			// current setting whenever the menu opens.
			EventSoundButton(Data.Instance.ConfigSound);
		}
	}
	
	public bool IsHidden()
	{
		return !visible;
	}
	
	/// <summary>
	/// Hide must follow Show, since it closes the panel that Show stored in selectedUI.
	/// </summary>
	public void Hide()
	{
		visible = false;
		
		selectedUI.SetActiveRecursively(false);
		
		uiLockInputInHUD.UnlockInput();
	}
	
	void SoundTurnOff()
	{ 
		Data.Instance.ConfigSound = false;
	}
	
	void SoundTurnOn()
	{
		Data.Instance.ConfigSound = true;
	}
	
	void EventSoundButton(bool on)
	{
		if (on) {
			uiSoundOff.Hide(true);
			uiSoundOn.Hide(false);
		} else {
			uiSoundOff.Hide(false);
			uiSoundOn.Hide(true);		
		}
	}

}
