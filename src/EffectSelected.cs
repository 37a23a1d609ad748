/*
 * Selection highlight that can flash its sprite and then notify a caller. Ficker fades showColor's
 * alpha from 1 to 0 over one second per cycle, runs four cycles, then calls param's callback with
 * this object. Stop aborts the flash, restores the original colour and unspawns.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("FruitsDash/Effect/Selected")]
public class EffectSelected : EffectBase 
{
    // Inspector Variables
    public PackedSprite     sprite;
    public Color            showColor = Color.white;
	
	// Private Variables
	private Color			colorOrigin;
	private float			factor;
	private int             fickerCount;
	
	
	// Unity
	public override void	Awake()
	{
		base.Awake();
		colorOrigin = sprite.Color;
	}
	
	private void			OnEnable()
	{
		sprite.Color = colorOrigin;
	}
	
	
	// Methods
	public override void	Play()
	{
		sprite.Color = colorOrigin;
	}
	
	public override void	Stop()
	{
		StopAllCoroutines();
		running = false;
	    sprite.Color = colorOrigin;
		ObjectPoolManager.Instance.Unspawn(this.gameObject);
	}
	
	public void				Ficker(EffectBase.Param param)
	{
		this.param = param;
		running = true;
	    factor = 1.0f;

        showColor.a = factor;
	    sprite.Color = showColor;
	    // The count starts at 3, drops after each fade, and the loop stops once it goes below
	    // zero, so fades run at 3, 2, 1 and 0: four in all, about 4 s.
	    fickerCount = 3;
		StartCoroutine("DoFicker");
	}
	
	private IEnumerator		DoFicker()
	{
		while (running)
		{
			yield return null;

            factor -= Time.deltaTime;

            showColor.a = factor;
			sprite.Color = showColor;
		
			if (factor <= 0.0f)
			{
                factor = 1.0f;
				fickerCount--;
				if (fickerCount < 0)
				{
					running = false;
				}
			}
		}
		
		if (param != null)
		{
			param.callBackTarget.SendMessage(param.callBackMethodName, this.gameObject);
		}
	}
}
