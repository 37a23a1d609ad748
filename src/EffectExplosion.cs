/*
 * Plays one randomly chosen Animation out of several and unspawns itself shortly after it ends.
 */
using UnityEngine;


[AddComponentMenu("FruitsDash/Effect/Explosion")]
public class EffectExplosion : EffectBase 
{
	public Animation[]	anis;
	
	private Animation	selectedAni;
	
	
	// Methods
	public override void	Play()
	{
		base.Play();
		
		if (anis.Length <= 0)
		{
			return;
		}
		
		selectedAni = anis[Random.Range(0, anis.Length)];
		foreach (Animation ani in anis)
		{
			if (selectedAni != ani)
			{
				ani.gameObject.SetActiveRecursively(false);
			}
		}
		
		selectedAni.Play();
		// The object is unspawned after 1.1 times the clip length, for example 2.2 s for a 2 s
		// clip.
		ObjectPoolManager.Instance.Unspawn(this.gameObject, selectedAni.clip.length * 1.1f);
	}

}
