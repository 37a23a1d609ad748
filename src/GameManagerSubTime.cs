/*
 * Runs timed mode. Each frame, a 60-second play timer counts down and, while it lasts, a 20-second
 * level timer does too. Both report their remaining and maximum seconds through gameMgr events.
 * When either runs out, its completion handler is called. AddTime extends play time up to the cap,
 * and ResetLevelTime refills the level timer. Table events after blocks drop or shake score and
 * remove full lines, or else return to play.
 */
using UnityEngine;

public class GameManagerSubTime : GameManagerSub
{
	private float playTimeRemain;

	private const float PLAY_TIME_MAX = 60f;

	private const float LEVEL_TIME_MAX = 20f;

	private float levelTimeRemain;

	private const float TIME_OF_HINT = 45f;

	private float timeOfHint;

	public GameManagerSubTime(GameManager gameMgr, Table table)
		: base(gameMgr, table)
	{
	}

	public override void Clear()
	{
		base.Clear();
		playTimeRemain = PLAY_TIME_MAX;
		gameMgr.TriggerPlayTimeEventHandler(playTimeRemain, PLAY_TIME_MAX);
		levelTimeRemain = LEVEL_TIME_MAX;
		gameMgr.TriggerLevelTimeEventHandler(levelTimeRemain, LEVEL_TIME_MAX);
		timeOfHint = TIME_OF_HINT;
	}

	public override void ClearTimeOfHint()
	{
		timeOfHint = TIME_OF_HINT;
	}

	public override void Update()
	{
		base.Update();
		playTimeRemain -= Time.deltaTime;
		gameMgr.TriggerPlayTimeEventHandler(playTimeRemain, PLAY_TIME_MAX);
		// Once play time is out, the level timer is not advanced on that frame.
		if (playTimeRemain <= 0f)
		{
			gameMgr.Complete_TimeOver();
		}
		else
		{
			levelTimeRemain -= Time.deltaTime;
			gameMgr.TriggerLevelTimeEventHandler(levelTimeRemain, LEVEL_TIME_MAX);
			if (levelTimeRemain <= 0f)
			{
				gameMgr.Complete_LevelTimeOver();
			}
		}
		// Same one-shot hint countdown as in classic mode, independent of the play and level
		// timers.
		if (timeOfHint > 0f)
		{
			timeOfHint -= Time.deltaTime;
			if (timeOfHint <= 0f)
			{
				gameMgr.TriggerHintTimeEventHandler(true);
			}
		}
	}

	public override void EventTable(TableEventParam param)
	{
		base.EventTable(param);
		Table.EVENT_TYPE eventType = param.eventType;
		// Drop and shake completions are handled alike; any other event type is left to the base
		// handler.
		if (eventType == Table.EVENT_TYPE.COMPLETE_DOWN_BLOCKS || eventType == Table.EVENT_TYPE.COMPLETE_SHAKE_BLOCKS)
		{
			if (table.CollectionRemoveLines())
			{
				gameMgr.CalculatePointByRemoveLine(table.removeLines);
				if (table.CollectionGemsInRemoveLine().Count > 0)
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
				gameMgr.SetState(GameManager.State.PLAY);
			}
		}
	}

	public override void AddTime(float sec)
	{
		Debug.Log("AddTime playTimeRemain:" + playTimeRemain + " sec:" + sec);
		playTimeRemain += sec;
		Debug.Log("AddTime playTimeRemain:" + playTimeRemain);
		// For example, with 50 seconds left, adding 15 gives 65, which is capped to 60.
		if (playTimeRemain > PLAY_TIME_MAX)
		{
			playTimeRemain = PLAY_TIME_MAX;
		}
		gameMgr.TriggerPlayTimeEventHandler(playTimeRemain, PLAY_TIME_MAX);
	}

	public override void ResetLevelTime()
	{
		levelTimeRemain = LEVEL_TIME_MAX;
		gameMgr.TriggerLevelTimeEventHandler(levelTimeRemain, LEVEL_TIME_MAX);
	}
}
