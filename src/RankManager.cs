/*
 * Keeps per-mode score tables in PlayerPrefs. Each ResultItem saves its fields under keys built
 * from its mode and index; index 0 holds the last result and stored rankings use 1 upward.
 * RankManager reads the count stored under its tag plus " ResultCount" and rebuilds the list,
 * sorted by total score, highest first. Save renumbers the entries and writes at most 50 of them
 * back.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ResultItem
{
	public bool saved = false;
	
	public string mode;
	public int index;
    public string name;
	public int score;
	public int bonusScore;
	public int level;
    public float playTime;
	public string date;

	public int TotalScore
	{
		get { return score + bonusScore; }
	}
	
	// PlayerPrefs Key
	private string KeyIndex() { return string.Format("Result_{0}_{1}", mode, index); }
	private string KeyName() { return string.Format("{0}_Name", KeyIndex()); }
	private string KeyScore() { return string.Format("{0}_Score", KeyIndex()); }
	private string KeyBonusScore() { return string.Format("{0}_BonusScore", KeyIndex()); }
	private string KeyLevel() { return string.Format("{0}_Level", KeyIndex()); }
	private string KeyPlayTime() { return string.Format("{0}_PlayTime", KeyIndex()); }
	private string KeyDate() { return string.Format("{0}_Date", KeyIndex()); }
	private string KeySaved() { return string.Format("{0}_Saved", KeyIndex()); }
	
	// Methods
	public void Save()
	{
		PlayerPrefs.SetInt(KeyIndex(), index);
	    PlayerPrefs.SetString(KeyName(), name);
		PlayerPrefs.SetInt(KeyScore(), score);
		PlayerPrefs.SetInt(KeyBonusScore(), bonusScore);
		PlayerPrefs.SetInt(KeyLevel(), level);
        PlayerPrefs.SetFloat(KeyPlayTime(), playTime);
		PlayerPrefs.SetString(KeyDate(), date);
		PlayerPrefs.SetInt(KeySaved(), saved ? 1 : 0);
	}
	
	/// <summary>
	/// Missing keys read as PlayerPrefs defaults, zero or an empty string, so a slot that was never
	/// saved loads as an empty record with saved false.
	/// </summary>
	public void Load()
	{
		index = PlayerPrefs.GetInt(KeyIndex());
	    name = PlayerPrefs.GetString(KeyName());
		score = PlayerPrefs.GetInt(KeyScore());
		bonusScore = PlayerPrefs.GetInt(KeyBonusScore());
		level = PlayerPrefs.GetInt(KeyLevel());
        playTime = PlayerPrefs.GetFloat(KeyPlayTime());
		date = PlayerPrefs.GetString(KeyDate());
		saved = PlayerPrefs.GetInt(KeySaved()) == 1;
	}
	
	public static string	GetCurrentTime()
	{
		// Today's date in the current culture's short date format, with no time of day.
		return DateTime.Today.ToString("d");
	}
	
	// override
	public override string ToString()
	{
		return "ResultItem index:" + index + " score:" + score + " bonus:" + bonusScore + " date:" + date;
	}
}


public class RankManager
{
	// Constants
	public const string TAG_RESULT_COUNT = "ResultCount";
	
	private const int SAVE_RESULT_MAX = 50;
	private const int LAST_RESULT_INDEX = 0;
	private const int RESULT_INDEX_OFFSET = 1;

	// Private Variables
	private string tag;
	private List<ResultItem> items = new List<ResultItem>();
    private ResultItem lastItem = new ResultItem();
	
	
	// Constructor
	public			RankManager(string tag)
	{
		this.tag = tag;
	}
	
	// Property
	public	ResultItem		Last
	{
		get { return lastItem; }
		set { lastItem = value; }
	}
	
	public	List<ResultItem> 	Items
	{
		get { return items; }
	}
	
	// Methods
	private string	GetTagOfResultCount()
	{
		return tag + " " + TAG_RESULT_COUNT;
	}

	public void		Load()
	{
		items.Clear();
		
		int count = PlayerPrefs.GetInt(GetTagOfResultCount(), 0);
		for (int index = 0; index < count; index++)
		{
			ResultItem item = new ResultItem();
			item.mode = tag;
			// Stored rankings start at 1 because index 0 holds the last result.
			item.index = index + RESULT_INDEX_OFFSET;
			item.Load();
			
			items.Add(item);
		}
		
		Sort();
        
        lastItem.mode = tag;
        lastItem.index = LAST_RESULT_INDEX;
        lastItem.Load();
	}
	
	public void		Save()
	{
        // Save writes at most 50 entries; slots above the new count stay in PlayerPrefs but are
        // not read back, because Load stops at the count.
        int count = Math.Min(items.Count, SAVE_RESULT_MAX);
        
        PlayerPrefs.SetInt(GetTagOfResultCount(), count);
		for (int index = 0; index < count; index++)
		{
			items[index].mode = tag;
			// Indexes are reassigned from list position, so after sorting the best score is saved
			// at index 1.
			items[index].index = index + RESULT_INDEX_OFFSET;
			items[index].Save();
		}
		
        lastItem.mode = tag;
        lastItem.index = LAST_RESULT_INDEX;
        lastItem.Save();
	}
	
	public void		Add(ResultItem newResult)
	{
		items.Add(newResult);
		
		Sort();
		// After sorting, the lowest total is last, so trimming drops it and Add never lets the
		// list grow past 50.
		if (items.Count > SAVE_RESULT_MAX)
		{
			items.RemoveAt(items.Count - 1);
		}
	}

	public int		BestScore
	{
		get
		{ 
			// Sorts before reading so the first item has the highest total; an empty list reports
			// 0.
			Sort(); 
			if (items.Count > 0)
			{
		    	return items[0].TotalScore; 
			}
			else
			{
				return 0;
			}
		}	
	}
	
	private void	Sort()
	{
		items.Sort(delegate(ResultItem x, ResultItem y)
		{
	        // Descending comparison: a total of 120 (100 score plus 20 bonus) sorts ahead of 110.
	        // List.Sort is not stable, so entries with equal totals may change order.
	        if (x.TotalScore < y.TotalScore) return 1;
	        else if (x.TotalScore > y.TotalScore) return -1;
	        else return 0;
		});
	}
}
