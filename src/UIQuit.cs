/*
 * Drives a confirmation dialog whose buttons and planes are hidden on wake. Show marks it visible,
 * notifies show receivers, locks every listed input lock and reveals the controls after 0.1 s.
 * Cancel undoes each of these steps. Ok either quits after 0.5 s or loads the Title scene.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("FruitsDash/UI/Quit")]
public class UIQuit : MonoBehaviour {
	public bool quitApplication;
	public GameObject buttons;
	public GameObject[] planes;
	public UIInputLock[] uiInputLocks;
	bool visible;
	
	public SignalSender showSignals = new SignalSender();
	public SignalSender okSignals = new SignalSender();
	public SignalSender cancelSignals = new SignalSender();
	
	void Awake() {
		buttons.SetActiveRecursively(false);
		foreach(GameObject g in planes) {
			g.SetActiveRecursively(false);
		}
	}
	
	public bool Visible {
		get { return visible; }
	}
	
	public void Show() {
		visible = true;
		// Signals are only sent when at least one receiver is assigned.
		if(showSignals.receivers.Length > 0) {
			showSignals.SendSignals(this);
		}
		foreach(UIInputLock lockObject in uiInputLocks) {
			lockObject.LockInput();
		}
		
		StartCoroutine("DoShow");
	}
	
	IEnumerator DoShow() {
		yield return new WaitForSeconds(0.1f);
		buttons.SetActiveRecursively(true);
		foreach(GameObject g in planes) {
			g.SetActiveRecursively(true);
		}
	}
	
	void Ok() {
		if(quitApplication) {
			Quit();
		}
		else {
			// Without quitApplication, confirming returns to the Title scene instead of exiting.
			Application.LoadLevel("Title");
		}
	}
	
	void Cancel() {
		buttons.SetActiveRecursively(false);
		foreach(GameObject g in planes) {
			g.SetActiveRecursively(false);
		}
		
		if(cancelSignals.receivers.Length > 0) {
			cancelSignals.SendSignals(this);
		}
		foreach(UIInputLock lockObject in uiInputLocks) {
			lockObject.UnlockInput();
		}
		visible = false;
	}
	
	void Quit() {
		StartCoroutine("DoQuit");
	}
	
	IEnumerator DoQuit() {
		// The 0.5 s wait before quitting runs as a coroutine, so it ends if this object is
		// disabled first.
		yield return new WaitForSeconds(0.5f);
		Application.Quit();
	}
}
