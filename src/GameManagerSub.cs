/*
 * Base play-mode logic that moves the table through its match cycle by reacting to table
 * completion events, and calls a table wave every 21 seconds of update time. A completed exchange
 * either scores its lines and removes gems or blocks, or cancels the swap. Removals lead on to
 * dropping blocks, and a finished shuffle either removes lines or resumes play. Subclasses extend
 * the event handling and fill the empty hooks.
 */
using UnityEngine;

public class GameManagerSub
{
	protected	GameManager	gameMgr;
	protected	Table	table;

	float	timeOfWave;
	const float TIME_OF_WAVE = 21.0f;

	public GameManagerSub( GameManager gameMgr , Table table )
	{
		this.gameMgr = gameMgr;
		this.table = table;
	}

	public virtual void	Clear()
	{
		timeOfWave = TIME_OF_WAVE;
	}

	public virtual void ClearTimeOfHint()
	{
	}

	/// <summary>
	/// On entering PLAY with bCheckNoMore set, it asks gameMgr whether any move remains and calls
	/// NoMoreMove if none does.
	/// </summary>
	public virtual void	SetState( GameManager.State state , bool bCheckNoMore )
	{
		if( state == GameManager.State.PLAY )
		{
			if( bCheckNoMore )
			{
				if( gameMgr.CheckNoMoreMove() )
				{
					gameMgr.NoMoreMove();
				}
			}
		}
	}

	public virtual void	Update()
	{
		timeOfWave -= Time.deltaTime;
		if( timeOfWave <= 0 )
		{
			table.Wave();

			timeOfWave = TIME_OF_WAVE;
		}
	}

	public virtual void	EventTable( TableEventParam param )
	{
		switch( param.eventType )
		{
		case Table.EVENT_TYPE.COMPLETE_SHUFFLE:
			if( table.CollectionRemoveLines() )
			{
				table.RemoveBlocks();
			}
			else
			{
				gameMgr.SetState( GameManager.State.PLAY );
			}

			// The shuffle effect plays with point 0 and the default position, colour, scale and
			// delay of a new RemoveLine.
			RemoveLine arg = new RemoveLine();

			// ポイントは通常のスコアを加算しない
			arg.point = 0;

			ScoreManager.Instance.PlayEffect( arg.point , arg.effectPosition + new Vector3( 0.0f , 5.0f , 0.0f ) , arg.effectColor , arg.effectScale , arg.effectDelayTime );
			break;
		case Table.EVENT_TYPE.COMPLETE_EXCHANGE:
			if( table.CollectionRemoveLines() )
			{
				gameMgr.selectedBlocks.Clear();
				gameMgr.effectHint.Clear();

				gameMgr.CalculatePointByRemoveLine( table.removeLines );

				// Gems in the removed lines get their own removal pass first, and
				// COMPLETE_REMOVE_GEMS then removes the blocks.
				if( table.CollectionGemsInRemoveLine().Count > 0 )
				{
					table.RemoveGems();
				}
				else
				{
					table.RemoveBlocks();
				}
			}
			else
			{
				table.ExchangeCancel();
			}
			break;

		case Table.EVENT_TYPE.COMPLETE_EXCHANGE_CANCEL:
			gameMgr.selectedBlocks.Clear();
			gameMgr.effectHint.Clear();

			gameMgr.SetState( GameManager.State.PLAY );
			break;
		case Table.EVENT_TYPE.COMPLETE_REMOVE_GEMS:
			table.RemoveBlocks();
			Debug.Log("GameManagerSub EventTable event:" + param.eventType);
			break;
		case Table.EVENT_TYPE.COMPLETE_REMOVE_BLOCKS:
			gameMgr.effectHint.Clear();

			table.DownBlocks();
			break;

		}
	}

	public virtual void AddTime( float sec )
	{
	}

	public virtual void ResetLevelTime()
	{
	}

	public virtual void SetPlayTimeMax( float timeMax )
	{
	}
}
