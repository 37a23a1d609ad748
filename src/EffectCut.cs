/*
 * Sprite slash effect that plays animation 0 and returns itself to the pool when the animation
 * completes.
 */
using UnityEngine;


[AddComponentMenu("FruitsDash/Effect/Cut")]
public class EffectCut : EffectBase 
{
	// Inspector Variables
	public PackedSprite		sprite;
	
	
	// Unity
	public override void	Awake () 
	{
		base.Awake();
		// Registered once in Awake, so every later Play ends in OnAnimationComplete.
		sprite.SetAnimCompleteDelegate(OnAnimationComplete);
	}
	
	// Methods
	public override void	Play()
	{
		base.Play();
		sprite.PlayAnim(0);
	}
	
	private void	OnAnimationComplete(SpriteBase sprt)
	{
		ObjectPoolManager.Instance.Unspawn(this.gameObject);
	}
}
