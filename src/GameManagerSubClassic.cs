/*
 * Runs classic mode on top of GameManagerSub. A 45-second countdown fires the hint event when it
 * reaches zero. Table completion events decide whether finished lines are scored and removed, the
 * level ends, or play resumes.
 */
using UnityEngine;

public class GameManagerSubClassic : GameManagerSub
{
	private const float TIME_OF_HINT = 45f;

	private float timeOfHint;

	public GameManagerSubClassic(GameManager gameMgr, Table table)
		: base(gameMgr, table)
	{
	}

	public override void Clear()
	{
		base.Clear();
		timeOfHint = TIME_OF_HINT;
	}

	public override void ClearTimeOfHint()
	{
		timeOfHint = TIME_OF_HINT;
	}

	public override void Update()
	{
		base.Update();
		// After the countdown drops to zero or below, this guard stops it, so the hint event fires
		// once until Clear or ClearTimeOfHint restores 45 seconds.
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
		if (eventType != Table.EVENT_TYPE.COMPLETE_DOWN_BLOCKS)
		{
			if (eventType != Table.EVENT_TYPE.COMPLETE_CLEAR_BLOCKS)
			{
				if (eventType == Table.EVENT_TYPE.COMPLETE_SHAKE_BLOCKS)
				{
					if (table.CollectionRemoveLines())
					{
						gameMgr.CalculatePointByRemoveLine(table.removeLines);
						// Points are counted first; gems in the removed lines are then removed in
						// place of the blocks.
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
			else
			{
				gameMgr.LevelComplete();
			}
		}
		else if (table.CollectionRemoveLines())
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
		else if (ScoreManager.Instance.IsSumOverGoalPoint())
		{
			// When blocks have dropped and no line is full, reaching the goal score clears the
			// board and signals the goal instead of resuming play.
			table.ClearBlocks();
			gameMgr.TriggerReachGoalPoint();
		}
		else
		{
			gameMgr.SetState(GameManager.State.PLAY);
		}
	}
}
