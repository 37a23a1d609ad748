/*
 * Scatters a juice sprite up to 10 units around its spot, gives it a random z between -8 and -4,
 * and plays a random animation.
 */
using UnityEngine;

public class FruitJuice : MonoBehaviour
{
	public	PackedSprite sprite;
	Transform	thisTransform;

	void	Awake()
	{
		thisTransform = gameObject.transform;
	}

	void	Play()
	{
		Vector3 pos = thisTransform.position;
		pos.x += Random.Range( -10.0f , 10.0f );
		pos.y += Random.Range( -10.0f , 10.0f );
		pos.z = Random.Range( -4.0f , -8.0f );
		thisTransform.position = pos;

		sprite.PlayAnim( Random.Range( 0 , sprite.textureAnimations.Length ) );
	}
}
