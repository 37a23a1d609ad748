/*
 * Shows an integer as one digit per sprite, most significant first, by playing the animation
 * numbered by that digit.
 */
using UnityEngine;

[AddComponentMenu("FruitsDash/UI/Numbers")]
public class UINumbers : MonoBehaviour {
	public PackedSprite[] sprites;
	int data;
	
	public void SetNumber(int num) {
		data = num;
		ShowNumber();
		Debug.Log("UINumbers SetNumber:"+num);
	}
	
	public void Hide(bool hide) {
		for(int i=0; i<sprites.Length; i++) {
			sprites[i].Hide(hide);
		}
	}
	
	void ShowNumber() {
		int block10 = data;
		for(int i=0; i<sprites.Length; i++) {
			// j is the place value. With 3 sprites and 507, j runs 100, 10, 1 and gives 5, 0, 7;
			// extra leading digits drop, so 1234 shows 234.
			int j = (int)Mathf.Pow(10.0f, sprites.Length-1-i);
			block10 = data/j;
			block10 %= 10;
			sprites[i].PlayAnim(block10);
		}
	}
}
