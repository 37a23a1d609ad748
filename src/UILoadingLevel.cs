/*
 * Shows a loading overlay while the scene named by level loads asynchronously. Show locks UI
 * input, disables the listed objects, reveals the overlay and starts the load and a spinning ring
 * together.
 */
using UnityEngine;
using System.Collections;

public class UILoadingLevel : MonoBehaviour {
	public string level;
	public GameObject backgroud;
	public SpriteText loadingPercent;
	public PackedSprite loadingRing;
	Vector3 ringAngle;
	public GameObject[] disableObjects;
	
	void Start() {
		// The ring's starting rotation is cached so spinning continues from its scene pose.
		ringAngle = loadingRing.transform.localEulerAngles;
	}
	
	public void Show() {
		UIManager.instance.LockInput();
		foreach(GameObject o in disableObjects) {
			o.SetActiveRecursively(false);
		}
		backgroud.active = true;
		loadingPercent.Hide(false);
		loadingRing.Hide(false);
		
		StartCoroutine("DoLoadingLevel");
		StartCoroutine("DoLoadingRing");
	}
	
	IEnumerator DoLoadingRing() {
		while(true) {
			yield return null;
			
			// Turns 200 degrees per second, about 3.3 degrees per frame at 60 fps.
			ringAngle.z += Time.deltaTime * 200.0f;
			loadingRing.transform.localEulerAngles = ringAngle;
		}
	}
	
	IEnumerator DoLoadingLevel() {
		AsyncOperation async = Application.LoadLevelAsync(level);
		
		while(!async.isDone) {
			yield return null;
		}
	}
}
