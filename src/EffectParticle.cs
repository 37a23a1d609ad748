/*
 * Wraps a ParticleSystem, which stays stopped from Start until Play is called.
 */
using UnityEngine;


[AddComponentMenu("FruitsDash/Effect/Particle")]
public class EffectParticle : EffectBase 
{
	public ParticleSystem	particle;
	
	
	// Unity
	public override void	Awake () 
	{
		base.Awake();
	}
	
	private void			Start()
	{
		Stop();
	}
	
	// Methods
	public override void	Play()
	{
		base.Play();
		particle.Play();
	}
	
	public override void	Stop()
	{
		Debug.Log("EffectParticle Stop");
		
		base.Stop();
		// Guarded so Stop does nothing to the particles when no ParticleSystem is assigned.
		if (particle)
		{
			particle.Stop();
		}
	}
}
