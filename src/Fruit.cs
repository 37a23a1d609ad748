using UnityEngine;
using System.Collections;

/// <summary>
/// Decorative fruit whose drop sprites are shown briefly, then hidden again after a fixed delay.
/// </summary>
public class Fruit : MonoBehaviour
{
	PackedSprite	thisSprite;
	public PackedSprite[]	drops;

	float	visibleTimeOfDrop = 0.5f;

	// Use this for initialization
	void Start()
	{
		thisSprite = gameObject.GetComponent<PackedSprite>();

		DropHide();
	}

	void	MouseClose()
	{
		thisSprite.PlayAnim( "MouseClose" );
	}

	void	MouseOpen()
	{
		thisSprite.PlayAnim( "MouseOpen" );
	}

	void	DropVisible()
	{
		foreach( PackedSprite drop in drops )
		{
			drop.Hide( false );
		}

		// The 0.5 passed here is ignored; the hide delay always comes from visibleTimeOfDrop.
		StartCoroutine( "DoDropHide" , 0.5f );
	}

	void	DropHide()
	{
		foreach( PackedSprite drop in drops )
		{
			drop.Hide( true );
		}
	}

	IEnumerator	DoDropHide( float delayTime )
	{
		yield return new WaitForSeconds( visibleTimeOfDrop );

		DropHide();
	}
}
