/*
 * Hides the HUD each time this panel is enabled, and DoWaiting shows it again after DELAY_TIME
 * (1.2 s). The IsHidden checks skip Hide calls that would not change the HUD's state.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("FruitsDash/UI/NewFruit")]
public class UINewFruit : MonoBehaviour {
	public const float DELAY_TIME = 1.2f;
	
	public GameManager gameMgr;
	public UIHide uiHideOfHUD;
	public PackedSprite[] srpiteOfFruits;
	
	private void OnEnable() {
		if(!uiHideOfHUD.IsHidden()) {
			uiHideOfHUD.Hide(true);
		}
		
		Show(null);
	}
	
	void Show(Block[] block) {
		StartCoroutine("DoWaiting");
	}
	
	IEnumerator DoWaiting() {
		yield return new WaitForSeconds(DELAY_TIME);
		
		if(uiHideOfHUD.IsHidden()) {
			uiHideOfHUD.Hide(false);
		}
	}
}
