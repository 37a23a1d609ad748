/*
 * Tracks the blocks a player taps for a swap, the hint effects on screen, and the pool of block
 * types in play. SelectedBlocks turns a screen tap into a raycast snapped onto a 20-unit grid and
 * gives each hit block a pooled highlight effect. Once two blocks are held, it pauses the game and
 * asks the table to exchange them if they are orthogonal neighbours; otherwise it restarts the
 * selection from the newest block. EffectHint keeps flickering hint effects until they are cleared
 * all at once or removed one by one. BlocksDeck rebuilds its active block list from the defaults
 * and then appends level sets.
 */
using UnityEngine;
using System.Collections.Generic;

// ブロック選択の管理
//	ブロックの選択
[System.Serializable]
public class SelectedBlocks
{
	GameManager				gameMgr;
	Table					table;
	int layerMask;

	List<GameObject>		blocks = new List<GameObject>();
	List<GameObject>		effects = new List<GameObject>();

	public SelectedBlocks( GameManager gameMgr , Table table , int layerMask )
	{
		this.gameMgr = gameMgr;
		this.table = table;
		this.layerMask = layerMask;
	}

	public int		Count											{ get { return blocks.Count; } }
	
	/// <summary>
	/// Returns true and adds the hit block. On a miss, or when the ray origin is left of x -10 or
	/// below y 0, it drops the whole selection.
	/// </summary>
	public bool		Hit( Vector2 positionAtScreen )
	{
		Ray ray = Camera.main.ScreenPointToRay( positionAtScreen );
		RaycastHit hitInfo;
		Vector3 rayVec = ray.origin;
		// The guard keeps x+10 and y non-negative, so integer division acts as a floor. x snaps to
		// the nearest multiple of 20 (27 gives 37/20*20 = 20), and y snaps to a cell centre (27
		// gives 20+10 = 30).
		if(rayVec.x>=-10&&rayVec.y>=0)
		{
			int rayvecX = (int)rayVec.x;
			rayvecX = (rayvecX +10) /20 *20;
			rayVec.x = rayvecX;
			int rayvecY = (int)rayVec.y;
			rayvecY = rayvecY /20 * 20+10;
			rayVec.y = rayvecY;
			ray.origin = rayVec;
			if( Physics.Raycast( ray , out hitInfo , Mathf.Infinity , layerMask) )
			{
				Debug.DrawLine( ray.origin , hitInfo.point );
				Debug.Log( "SelectedBlocks : " + hitInfo.collider.gameObject.name );

				Add( hitInfo.collider.gameObject );
				return true;
			}
		}
		Clear();

		return false;
	}

	public void		Add( GameObject obj )
	{
		// Each block gets its own pooled highlight effect, and the effects list is kept in step
		// with blocks so that Clear can stop them all.
		GameObject effect = ObjectPoolManager.Instance.Spawn(gameMgr.catchedEffectSelected);
		effect.transform.position = obj.transform.position;
		effect.SendMessage( "Play" );
		effects.Add( effect );

		blocks.Add( obj );

		// Only the first two entries are compared. Neighbours share a row with columns 1 apart, or
		// share a column with rows 1 apart, so diagonal pairs fail.
		if( blocks.Count >= 2 )
		{
			Block block1 = blocks[ 0 ].GetComponent< Block >();
			Block block2 = blocks[ 1 ].GetComponent< Block >();

			if( ( block1.Node.row == block2.Node.row ) && ( Mathf.Abs( block1.Node.column - block2.Node.column ) == 1 ) )
			{
				// 選択したブロックが隣りあってる
				gameMgr.SetState( GameManager.State.PAUSE );

				table.Exchange( block1 , block2 );
			}
			else if( ( block1.Node.column == block2.Node.column ) && ( Mathf.Abs( block1.Node.row - block2.Node.row ) == 1 ) )
			{
				// 選択したブロックが隣りあってる
				gameMgr.SetState( GameManager.State.PAUSE );

				table.Exchange( block1 , block2 );
			}
			else
			{
				// A non-adjacent second tap restarts the selection with that block alone. The
				// nested Add then sees one entry, so it goes no deeper.
				Clear();
				Add( obj );
			}
		}
	}

	public void		Clear()
	{
		blocks.Clear();

		foreach( GameObject obj in effects )
		{
			obj.SendMessage( "Stop" );
		}
		effects.Clear();
	}

	public Block	GetBlock( int index )
	{
		// An index past the end returns null instead of throwing.
		if( index < blocks.Count )
		{
			return blocks[ index ].GetComponent< Block >();
		}

		return null;
	}
}

// ヒントエフェクトの管理
[System.Serializable]
public class EffectHint
{
	List<GameObject> effects = new List<GameObject>();

	public	void	Add( GameObject obj , Vector3 position , GameObject callBackTarget , string callbackMethodName )
	{
		obj.transform.position = position;
		obj.SendMessage( "Ficker" , new EffectBase.Param( callBackTarget , callbackMethodName ) );
		effects.Add( obj );
	}

	public	void	Clear()
	{
		foreach( GameObject eff in effects )
		{
			eff.SendMessage( "Stop" );
		}
		effects.Clear();
	}

	public void	Remove( GameObject target )
	{
		foreach( GameObject eff in effects )
		{
			if( eff.Equals( target ) )
			{
				target.SendMessage( "Stop" );
				// The loop breaks right after removing, because changing the list inside foreach
				// would make the next iteration throw.
				effects.Remove( eff );
				break;
			}
		}
	}
}

[System.Serializable]
public class BlocksByLevel
{
	public int level;
	public Block[] blocks;
}

[System.Serializable]
public class BlocksDeck
{
	public	Block[]			defaultBlocks;
	public	BlocksByLevel[]	newBlocksByLevel;

	List<Block>				activeBlocks = new List<Block>();

	/// <summary>
	/// Returns a new array copy, so callers cannot change the active list.
	/// </summary>
	public Block[]			Active			{ get
		{
			Block[] result = new Block[ activeBlocks.Count ];

			for( int ii = 0 ; ii < activeBlocks.Count ; ii++ )
			{
				result[ ii ] = activeBlocks[ ii ];
			}

			return result;
		}
	}

	/// <summary>
	/// Resets the deck to the default blocks only; level blocks are appended after this.
	/// </summary>
	public	void		Clear()
	{
		activeBlocks.Clear();
		foreach( Block block in defaultBlocks )
		{
			activeBlocks.Add( block );
		}
	}

	public void Add( Block[] addBlocks )
	{
		if( addBlocks == null )
		{
			return;
		}

		foreach( Block block in addBlocks )
		{
			activeBlocks.Add( block );
		}
	}

	public void MakeAllBlocks()
	{
		foreach( BlocksByLevel blocksByLevel in newBlocksByLevel )
		{
			Add( blocksByLevel.blocks );
		}
	}

	/// <summary>
	/// Adds the blocks of every level up to and including the given one.
	/// </summary>
	public void MakeBlocksUntil( int level )
	{
		// Each entry is tested on its own in array order, so every level at or below the limit is
		// added even if the array is unsorted. Calling this again without Clear adds duplicates.
		foreach( BlocksByLevel blocksByLevel in newBlocksByLevel )
		{
			if( blocksByLevel.level <= level )
			{
				Add( blocksByLevel.blocks );
			}
		}
	}
}
