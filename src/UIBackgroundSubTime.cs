using UnityEngine;

public class UIBackgroundSubTime : UIBackgroundSub
{
	private const int SET_MAX = 3;
	private const float NIGHT = 0.33f;
	private const float DAY = 0.66f;
	
	private int set_index;
	private int set_offset;
	
	private int prevIndex;
	
	public UIBackgroundSubTime(UIBackground uiBackground) : base(uiBackground)
	{
	}
	
	public override void NextLevel(int level, bool flagLevelUp)
	{
		Debug.Log("UIBackgroundSubTime NextLevel : " + level + " set_index:" + set_index);
		
		// Needs at least SET_MAX*SET_MAX sprites, since the index reaches at most 2*3+0=6.
		set_index = Random.Range(0, SET_MAX);
		set_offset = 0;
		// The sprite of the last level goes, so only the new level's sprite stays shown.
		uiBackground.sprites[prevIndex].Fade(PackedSpriteFade.State.FromCurrentToOut);
		prevIndex = GetSpriteIndex();
		uiBackground.sprites[prevIndex].Show();
		
		Debug.Log("UIBackgroundSubTime NextLevel : " + level + " set_index:" + set_index);
		
		// changed is false, so MusicGame keeps the current track for the level.
		uiBackground.TriggerChanged(false, level);
	}
	
	public override void PlayTime(float remainTime, float maxTime)
	{
		float ratio = remainTime / maxTime;
		// Each set runs day, evening, night as the time left falls below DAY and then NIGHT.
		int offset;
		if (ratio > DAY) {
			offset = 0;
		} else if (ratio > NIGHT) {
			offset = 1;
		} else {
			offset = 2;
		}
		
		if (offset != set_offset) {
			set_offset = offset;
			uiBackground.sprites[prevIndex].Fade(PackedSpriteFade.State.FromCurrentToOut);
			prevIndex = GetSpriteIndex();
			uiBackground.sprites[prevIndex].Fade(PackedSpriteFade.State.FromOutToIn);
		}
	}
		
	private int GetSpriteIndex()
	{
		// With set_index 2 and set_offset 1 this gives 2*3+1=7.
		return set_index * SET_MAX + set_offset;
	}
	
		
}
