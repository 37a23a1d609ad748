/*
 * Time-limited mode that counts a play clock down from PLAY_TIME_MAX (60 s unless SetPlayTimeMax
 * changes it) on top of the base behaviour. Every update it reports the remaining and maximum time
 * to the game manager, and it ends the round once the clock reaches zero.
 */
using UnityEngine;

public class GameManagerSubTimeOut : GameManagerSub
{
	float	playTimeRemain;
	float	PLAY_TIME_MAX = 60.0f;

	public GameManagerSubTimeOut( GameManager gameMgr , Table table ) : base( gameMgr , table )
	{
	}

	public override void	Clear()
	{
		base.Clear();

		playTimeRemain = PLAY_TIME_MAX;

		//残りテキスト表示

		gameMgr.TriggerPlayTimeEventHandler( playTimeRemain , PLAY_TIME_MAX );

	}

	public override void	Update()
	{
		base.Update();

		playTimeRemain -= Time.deltaTime;

		gameMgr.TriggerPlayTimeEventHandler( playTimeRemain , PLAY_TIME_MAX );

		if( playTimeRemain <= 0.0f )
		{
			gameMgr.Complete_TimeOver();
		}
	}

	public override void	EventTable( TableEventParam param )
	{
		base.EventTable( param );

		switch( param.eventType )
		{
		// After falling blocks settle, any new lines are scored and removed again, chaining until
		// none form, and then play resumes.
		case Table.EVENT_TYPE.COMPLETE_DOWN_BLOCKS:
			if( table.CollectionRemoveLines() )
			{
				// Add point
				gameMgr.CalculatePointByRemoveLine( table.removeLines );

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
				gameMgr.SetState( GameManager.State.PLAY );
			}
			break;
		}
	}

	public override void	SetPlayTimeMax( float timeMax )
	{
		PLAY_TIME_MAX = timeMax;
	}
}
