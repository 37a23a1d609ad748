/*
 * Base background strategy holding the owning UIBackground; its handlers do nothing until a
 * subclass overrides them.
 */
using UnityEngine;

public class UIBackgroundSub
{
	protected UIBackground uiBackground;
	protected bool started;
	
	public UIBackgroundSub(UIBackground uiBackground)
	{
		this.uiBackground = uiBackground;
	}
	
	public virtual void NextLevel(int level, bool flagLevelUp)
	{
	}
	
	public virtual void PlayTime(float remainTime, float maxTime)
	{
	}
}
