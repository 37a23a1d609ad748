/*
 * Runs the end-of-level results screen. OnEnable hides the HUD, zeroes ScoreManager's BonusPoint
 * and lays out the buttons. It also fills the score labels, picks a title animation, and hides
 * every bonus row and button before starting DoFruitBonus. That coroutine reveals fruit bonuses
 * one per 0.3 s and chains to DoGemsBonus, which does the same for gems and ends in ShowButtons,
 * so buttons appear only after every bonus is counted. Next and Refresh later fold BonusPoint into
 * PlayerPoint.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("FruitsDash/UI/LevelComplete")]
public class UILevelComplete : MonoBehaviour {
	public GameManager gameMgr;
	public UIHide uiHideOfHUD;
	public SpriteText labelScore;
	public SpriteText labelTotalScore;
	public SpriteText labelBestScore;
	public UIScrollList bonusScroll;
	public UIListItem[] bonusItems;
	/// <summary>
	/// Counts the bonus rows shown so far; DoFruitBonus resets it to 0 on each run.
	/// </summary>
	int bonusItemsIndex;
	public UIButton btnNext;
	public UIButton btnBack;
	public UIButton btnRefresh;
	public UIButton btnRanking;
	
	public PackedSprite titleLevelComplete;
	
	public UILoadingLevel uiLoadingLevel;
	
	int totalPoint;
	
	private void OnEnable() {
		uiHideOfHUD.Hide(true);

		// BonusPoint is rebuilt from zero on each opening, because SetBonusItem adds every bonus
		// it shows.
		ScoreManager.Instance.BonusPoint = 0;
		// Back, next and retry take three slots at x -114.7, 0 and 114.7.
		Vector3 p = btnBack.transform.position;
		p.x = -114.7f;
		btnBack.transform.position = p;
		p = btnNext.transform.position;
		p.x = 0;
		btnNext.transform.position = p;
		p = btnRefresh.transform.position;
		p.x = 114.7f;
		btnRefresh.transform.position = p;
		
		p = btnRanking.transform.position;
		p.x = 114.7f;
		// Ranking shares the retry slot at x 114.7 and is raised 10 units above it; the two are
		// never active together.
		p.y = btnRefresh.transform.position.y + 10.0f;
		btnRanking.transform.position = p;

		labelScore.Text = string.Format("{0:D8}", ScoreManager.Instance.PlayerPoint);
		SetTotalScore(ScoreManager.Instance.PlayerPoint);
		SetBestScore(ScoreManager.Instance.BestPoint);
		
		Debug.Log("btnNext " + btnNext.transform.position);
		Debug.Log("btnBack " + btnBack.transform.position);
		Debug.Log("btnRefresh " + btnRefresh.transform.position);
		// In CLASSIC a level ends either cleared (LevelComplete) or stuck (GameOver). Other modes
		// show TimeOver unless no move is left.
		if(Data.Instance.GameMode == Data.Mode.CLASSIC)
		{
			if( !gameMgr.CheckNoMoreMove()) {
				titleLevelComplete.PlayAnim("LevelComplete");
			}
			else {
				titleLevelComplete.PlayAnim("GameOver");
			}
		}
		else
		{
			if( !gameMgr.CheckNoMoreMove()) {
				titleLevelComplete.PlayAnim("TimeOver");
			}
			else {
				titleLevelComplete.PlayAnim("GameOver");
			}
		}
		
		foreach(UIListItem item in bonusItems) {
			item.gameObject.SetActiveRecursively(false);
		}
		
		// All buttons stay hidden until ShowButtons runs at the end of the bonus coroutines.
		btnNext.gameObject.active = false;
		btnBack.gameObject.active = false;
		btnRefresh.gameObject.active = false;
		btnRanking.gameObject.active = false;
		
		// StartCoroutine with a string finds the method by name, so renaming DoFruitBonus or
		// DoGemsBonus requires changing these strings too.
		StartCoroutine("DoFruitBonus");
	}
	
	private void OnDisable() {
	}
	
	IEnumerator DoFruitBonus() {
		bonusScroll.ClearList(false);
		bonusItemsIndex = 0;
		
		// Bonuses are computed for the current level, and each waits 0.3 s before showing, so n
		// bonuses take about 0.3·n seconds.
		System.Collections.Generic.List<RemoveDeck.Bonus> fruitsBonus = RemoveDeck.Instance.CalculatePointByFruits(gameMgr.Level);
		foreach(RemoveDeck.Bonus bonus in fruitsBonus) {
			yield return new WaitForSeconds(0.3f);
			// The row is found by the GameObject name that matches the bonus kind's name.
			SetBonusItem(GetListItem(bonus.kind.ToString()), bonus.point);
			bonusItemsIndex++;
		}
		StartCoroutine("DoGemsBonus");
	}
	
	IEnumerator DoGemsBonus() {
		System.Collections.Generic.List<RemoveDeck.Bonus> gemsBonus = RemoveDeck.Instance.CalculatePointByGems(gameMgr.Level);
		foreach(RemoveDeck.Bonus bonus in gemsBonus) {
			yield return new WaitForSeconds(0.3f);
			string gemName;
			// Gems with a level above zero use the Jewel01 row; all others use Jewel00.
			if(bonus.levelOfGem > 0) gemName="Jewel01";
			else gemName="Jewel00";
			SetBonusItem(GetListItem(gemName), bonus.point);
			bonusItemsIndex++;
		}
		
		ShowButtons();
	}
	
	UIListItem GetListItem(string name) {
		foreach(UIListItem item in bonusItems) {
			// Returns the first item whose GameObject name equals name, or null when none matches.
			if(item.name.Equals(name)) {
				return item;
			}
		}
		return null;
	}
	
	void SetBonusItem(UIListItem listItem, int point) {
		// A bonus with no matching row is skipped: it is neither shown nor added to BonusPoint.
		if(listItem == null) {
			return;
		}
		listItem.gameObject.SetActiveRecursively(true);
		listItem.Text = string.Format("{0:D8}", point);
		bonusScroll.AddItem(listItem);
		// Scrolling to 1.0 keeps the newest row in view at the end of the list.
		bonusScroll.ScrollListTo(1.0f);
		
		ScoreManager.Instance.BonusPoint += point;
		// The total shown is the base score plus bonuses so far, e.g. 5000 plus bonuses of 300 and
		// 200 shows 00005500.
		SetTotalScore(ScoreManager.Instance.PlayerPoint+ScoreManager.Instance.BonusPoint);
	}
	
	void SetTotalScore(int score) {
		labelTotalScore.Text = string.Format("{0:D8}", score);
		// BestPoint rises as soon as the running total passes it, so the best label climbs during
		// the bonus count.
		if(score > ScoreManager.Instance.BestPoint) {
			ScoreManager.Instance.BestPoint = score;
			SetBestScore(score);
		}
	}
	
	void SetBestScore(int score) {
		labelBestScore.Text = string.Format("{0:D8}", score);
	}
	
	void ShowButtons() {
		// Base and bonus scores are saved before any button becomes usable.
		gameMgr.SaveDataToLast(ScoreManager.Instance.PlayerPoint, ScoreManager.Instance.BonusPoint);
		
		// CLASSIC offers next level after a clear, or back and retry when stuck; other modes offer
		// back and ranking.
		if(Data.Instance.GameMode == Data.Mode.CLASSIC)
		{
			if(gameMgr.CheckNoMoreMove()) {
				btnBack.gameObject.active = true;
				btnRefresh.gameObject.active = true;
			}
			else {
				btnNext.gameObject.active = true;
			}
			btnRanking.gameObject.active = false;
		}
		else
		{
			btnRefresh.gameObject.active = false;
			btnBack.gameObject.active = true;
			btnRanking.gameObject.active = true;
		}
	}
	
	void Refresh() {
		uiHideOfHUD.Hide(false);
		
		System.Collections.Generic.Dictionary<string, object> eventData = new System.Collections.Generic.Dictionary<string, object>();
		eventData.Add("RefreshGameMode", Data.Instance.GameMode);
		eventData.Add("RefreshGameLevel", gameMgr.Level);
		UnityEngine.Analytics.AnalyticsEvent.Custom("Refresh", eventData);
		
		// Bonus points join PlayerPoint before the restart; BonusPoint itself is zeroed again when
		// the screen next opens.
		ScoreManager.Instance.PlayerPoint += ScoreManager.Instance.BonusPoint;
		
		// Only TIME and CLASSIC restart here; in timeout modes Refresh ends after showing the HUD
		// and folding the score.
		if(Data.Instance.GameMode == Data.Mode.TIME || Data.Instance.GameMode == Data.Mode.CLASSIC)
		{
			bool isShow = gameMgr.ShowInterstitial();
			if(!isShow) {
				gameMgr.ToastMessage.Show("Failed to load ads");
			}
			// Restart is told whether the interstitial was shown.
			gameMgr.Restart(isShow);
		}
	}
	
	void Next() {
		uiHideOfHUD.Hide(false);
		// The same fold as in Refresh, so bonuses carry into the next level's score.
		ScoreManager.Instance.PlayerPoint += ScoreManager.Instance.BonusPoint;
		gameMgr.NextLevelAfterComplete();
	}
	
	void OnBack() {
		// Unlike Next and Refresh, this path does not add BonusPoint to PlayerPoint.
		gameMgr.ShowInterstitial();
		uiLoadingLevel.Show();
		gameMgr.GameSw.Stop();
		// Milliseconds are integer-divided, so 75400 ms reports 75 s.
		Debug.Log("StopGame = " + gameMgr.GameSw.ElapsedMilliseconds/1000);
		System.Collections.Generic.Dictionary<string, object> eventData = new System.Collections.Generic.Dictionary<string, object>();
		eventData.Add("PlayTime", gameMgr.GameSw.ElapsedMilliseconds/1000);
		UnityEngine.Analytics.AnalyticsEvent.Custom("StopGame", eventData);
	}
	
	void OnRanking() {
		string leaderBoardID;
		// Each mode maps to its own leaderboard ID; a mode without a case gets an empty ID.
		switch(Data.Instance.GameMode) {
		case Data.Mode.CLASSIC : leaderBoardID = "YOUR_CLASSIC_LEADERBOARD_ID"; break;
		case Data.Mode.TIME : leaderBoardID = "YOUR_TIME_LEADERBOARD_ID"; break;
		case Data.Mode.TIMEOUT1 : leaderBoardID = "YOUR_TIMEOUT1_LEADERBOARD_ID"; break;
		case Data.Mode.TIMEOUT2 : leaderBoardID = "YOUR_TIMEOUT2_LEADERBOARD_ID"; break;
		case Data.Mode.TIMEOUT3 : leaderBoardID = "YOUR_TIMEOUT3_LEADERBOARD_ID"; break;
		default : leaderBoardID = string.Empty; break;
		}
		// Authentication runs asynchronously and shows the generic leaderboard UI on success. The
		// Play Games call below runs right away without waiting for it.
		if(!Social.localUser.authenticated) {
			Social.localUser.Authenticate((bool success) => {
				if(success) {
					Social.ShowLeaderboardUI();
				}
			});
		}
		GooglePlayGames.PlayGamesPlatform.Instance.ShowLeaderboardUI(leaderBoardID);
	}
}
