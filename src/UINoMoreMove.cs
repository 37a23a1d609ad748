/*
 * Hides the OK button each time the panel is enabled and reveals it 1.5 s later.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("FruitsDash/UI/NoMoreMove")]
public class UINoMoreMove : MonoBehaviour {
	public UIButton btnOk;
	
	private void OnEnable() {
		btnOk.Hide(true);
		StartCoroutine("DoShowButton");
	}
	
	IEnumerator DoShowButton() {
		yield return new WaitForSeconds(1.5f);
		btnOk.Hide(false);
	}
}
