/*
 * Bubble particle effect whose emission runs for DURATION_MAX seconds after each Play.
 */
using UnityEngine;
using System.Collections;


[AddComponentMenu("FruitsDash/Effect/Bubble")]
public class EffectBubble : EffectBase 
{
	public ParticleSystem	particle;
	public float			DURATION_MAX = 3.0f;

    // Unity
	public override void	Awake()
	{
		base.Awake();
		running = false;
	}
	
	// Methods
	public override void	Play()
	{
		base.Play();
		
		particle.enableEmission = true;
		duration = DURATION_MAX;
		// Each Play resets the duration, but only one countdown coroutine runs, so repeated calls
		// extend the emission instead of stacking.
		if (false == running)
		{
		    StartCoroutine(DoEnableEmission());
		}
	}

	private IEnumerator		DoEnableEmission()
	{
		running = true;
		
		while (running)
		{
			yield return null;
			
			duration -= Time.deltaTime;
			if (duration <= 0.0f)
			{
				running = false;
	            particle.enableEmission = false;
	        }
		}
	}
}
