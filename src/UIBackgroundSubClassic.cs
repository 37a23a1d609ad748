/*
 * Classic-mode background: every two levels it moves to the next sprite, wrapping around the list,
 * with a crossfade and a change event.
 */
using UnityEngine;

public class UIBackgroundSubClassic : UIBackgroundSub
{
	private int index;
	
	public UIBackgroundSubClassic(UIBackground uiBackground) : base(uiBackground)
	{
	}
	
	public override void NextLevel(int level, bool flagLevelUp)
	{	
		Debug.Log("UIBackgroundSubClassic NextLevel : " + level);
						
		// Levels 1 and 2 give 0, levels 3 and 4 give 1; with three sprites, level 7 gives 3 % 3 =
		// 0.
		int _index = (level - 1) / 2;

		_index %= uiBackground.sprites.Length;
		
		// The first call only shows the sprite and raises no change event.
		if (!started) {
			started = true;			
			index = _index;
			uiBackground.sprites[index].Show();			
			
		} else {
			if (_index != index) {
				uiBackground.sprites[index].Fade(PackedSpriteFade.State.FromCurrentToOut);		
				index = _index;
				uiBackground.sprites[index].Fade(PackedSpriteFade.State.FromOutToIn);
				uiBackground.TriggerChanged(true, index);
			} else {
				uiBackground.TriggerChanged(false, index);
			}
		}
	}
}
