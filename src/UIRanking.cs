/*
 * Fills a six-line ranking table for one game mode, from locally stored results or from a social
 * leaderboard. Start selects CLASSIC and hides the lines. Show reveals them and calls Refresh,
 * which PrevMode and NextMode also call after changing the mode. Global scores arrive through a
 * callback, so UI input stays locked from the request until the lines are filled.
 */
using UnityEngine;

[AddComponentMenu("FruitsDash/UI/Ranking")]
public class UIRanking : MonoBehaviour {
	public const int LINE_MAX = 6;
	
	[System.Serializable]
	public class Line {
		public SpriteText date = null;
		public SpriteText score = null;
	}
	
	public PackedSprite sprTitle;
	public SpriteText labelMode;
	Data.Mode gameMode;
	bool isGlobal = false;
	/// <summary>
	/// The loops run to LINE_MAX, so the array needs at least LINE_MAX entries, each with date and
	/// score assigned.
	/// </summary>
	public Line[] lines = new Line[LINE_MAX];

	private void Start() {
		gameMode = Data.Mode.CLASSIC;
		
		foreach(Line l in lines) {
			if(l.date) {
				l.date.Hide(true);
			}
			if(l.score) {
				l.score.Hide(true);
			}
		}
	}
	
	void Show() {
		for(int i=0, max=lines.Length; i<max; i++) {
			lines[i].date.Hide(false);
			lines[i].score.Hide(false);
		}
		
		Refresh();
	}
	
	public void SetGlobal(bool value) {
		isGlobal = value;
		
		if(isGlobal) {
			// Title frame 1 is the global heading and frame 0 the local one; the table itself only
			// changes on the next Refresh.
			sprTitle.PlayAnim(1);
		}
		else {
			sprTitle.PlayAnim(0);
		}
	}

	void Refresh() {
		labelMode.Text = Data.Instance.GetStringOfMode(gameMode);
		if(!isGlobal) {
			UpdateLine(Data.Instance.GetItemsOfRank(gameMode));
		}
		else {
			// Lines are blanked first so old values do not show while scores load.
			ClearNullLine();
			LoadResultItemsFromGameSocial(gameMode);
		}
	}
	
	void ClearNullLine() {
		for(int i=0; i<LINE_MAX; i++) {
			lines[i].date.Text = string.Empty;
			lines[i].score.Text = string.Empty;
		}
	}
	
	void UpdateLine(System.Collections.Generic.List<ResultItem> items) {
		if(isGlobal) {
			UpdateLineInGlobal(items);
		}
		else {
			UpdateLineInLocal(items);
		}
	}
	
	void UpdateLineInLocal(System.Collections.Generic.List<ResultItem> items) {
		string emptyName = "empty";
		// Rows past the end of items, or all rows when items is null, show "empty" and 00000000. A
		// row with a blank date also shows "empty".
		for(int i=0; i<LINE_MAX; i++) {
			if(items != null && i<items.Count) {
				if(items[i].date.Length > 0) {
					lines[i].date.Text = items[i].date;
				}
				else {
					lines[i].date.Text = emptyName;
				}
				lines[i].score.Text = string.Format("{0:D8}", items[i].TotalScore);
			}
			else {
				lines[i].date.Text = emptyName;
				lines[i].score.Text = string.Format("{0:D8}", 0);
			}
		}
	}
	
	void UpdateLineInGlobal(System.Collections.Generic.List<ResultItem> items) {
		// The same padding as the local table, with "noname" as the filler.
		string emptyName = "noname";
		for(int i=0; i<LINE_MAX; i++) {
			if(items != null && i<items.Count) {
				// For global results the date field holds the player's user ID, set in
				// LoadResultItemsFromGameSocial.
				if(items[i].date.Length > 0) {
					lines[i].date.Text = items[i].date;
				}
				else {
					lines[i].date.Text = emptyName;
				}
				lines[i].score.Text = string.Format("{0:D8}", items[i].TotalScore);
			}
			else {
				lines[i].date.Text = emptyName;
				lines[i].score.Text = string.Format("{0:D8}", 0);
			}
		}
	}
	
	void PrevMode() {
		gameMode = Data.Instance.PrevMode(gameMode);
		Refresh();
	}
	
	void NextMode() {
		gameMode = Data.Instance.NextMode(gameMode);
		Refresh();
	}
	
	void LoadResultItemsFromGameSocial(Data.Mode mode)
	{
		UIManager.instance.LockInput();
		
		string leaderBoardID = Data.Instance.GetLeaderBoardID(mode);
		GameSocialSingleton.Instance.LoadScores( leaderBoardID, (UnityEngine.SocialPlatforms.IScore[] scores) => {
			System.Collections.Generic.List<ResultItem> resultItems = new System.Collections.Generic.List<ResultItem>();
			foreach(UnityEngine.SocialPlatforms.IScore score in scores) {
				ResultItem resultItem = new ResultItem();
				resultItem.date = score.userID;
				// IScore.value is a long and is cast to int for the table.
				resultItem.score = (int)score.value;
				resultItems.Add(resultItem);
			}
			UpdateLine(resultItems);
			// Input stays locked until this callback runs.
			UIManager.instance.UnlockInput();
		});
	}
}
