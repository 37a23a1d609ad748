using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
///  점수 관련 매니저
/// </summary>
[AddComponentMenu("FruitsDash/ScoreManager")]
public class ScoreManager : MonoBehaviour 
{
	private static ScoreManager s_instance = null;
	
	private bool awaked = false;
	private bool started = false;
	
	// 레벨별 점수
	public const int LEVEL_POINT_BASIC = 4000;
	public const int LEVEL_POINT_NEXT = 4000;
	
	public const int LINE_POINT_BASIC = 100;
	
	/// <summary>
	///  기본 지우기 블록 갯수
	///  최소 블록의 갯수가 3이라는 것을 의미한다.
	/// </summary>
	public const int MIN_COUNT_BLOCKS = 3;
	
	/// <summary>
	/// 지우기 최대 배수
	/// </summary>
	public const int TIMES_MAX_OF_REMOVE_LINE = 7;
	
	public const int BOMB_GEM_POINT_BASIC = 500;
	public const int BOMB_FRUIT_POINT_BASIC = 150;
	
	// 점수 표시	
	public GameObject effectScoreObj;
	public delegate void PointDelegate(int pointInLevel, int goalPointInLevel, int playerPoint, int bestPoint);
	
	/// <summary>
	/// 레벨별 점수 도달 이벤트 핸들러
	/// </summary>
	public event PointDelegate pointEventHandler;
	
	public static ScoreManager Instance 
	{
		get 
		{
			if (s_instance == null)
			{
				ScoreManager obj = FindObjectOfType(typeof (ScoreManager)) as ScoreManager;
				
				if (obj != null)
					obj.Awake(); // we want Awake to be called before other scripts access ScoreManager.Instance

				s_instance = obj;

				if (s_instance == null && Application.isEditor)
					Debug.LogError("Could not locate a ScoreManager object. You have to have exactly one ScoreManager in the scene.");
			}

			return s_instance;
		}
	}
	
	void OnDestroy()
	{
		s_instance = null;
	}
	
	void Awake()
	{
		if (awaked)
			return;

		awaked = true;
		
		if (s_instance == null)
		{
			s_instance = this;
		}

		// Pre-fills the pool with 144 score effects; ObjectPoolManager must exist before this
		// Awake.
		ObjectPoolManager.Instance.New(effectScoreObj, 144);
	}

	void Start()
	{
		if (started)
			return;
		
		started = true;		
	}

	/// <summary>
	/// 현재 레벨의 점수 초기화 
	/// </summary>
	public void Clear()
	{	
		// Leaving the goal at 0 makes IsSumOverGoalPoint false until CreatePoint sets a new goal.
		PointInLevel = 0;
		GoalPointInLevel = 0;
		
		TriggerPoint();
	}
	
	/// <summary>
	///  점수 변동 이벤트 핸들러 호출
	/// </summary>
	public void TriggerPoint()
	{
		if(pointEventHandler != null)
		{
			pointEventHandler(PointInLevel, GoalPointInLevel, PlayerPoint, BestPoint);
		}
	}
	
	/// <summary>
	/// 베스트 점수
	/// </summary>
	/// <value>The best point.</value>
	public int BestPoint{
		get;		
		set;
	}

	/// <summary>
	/// 현재 레벨에서의 점수	
	/// </summary>
	public int PointInLevel{
		get;		
		set;
	}

	/// <summary>
	/// 레벨 전진을 위한 목표 점수
	/// </summary>
	public int GoalPointInLevel{
		get;		
		set;
	}

	/// <summary>
	/// 플레이어 점수
	/// </summary>
	public int PlayerPoint{
		get;
		set;
	}	
	
	/// <summary>
	/// 과일 Fever 정리용
	/// </summary>
	public int BonusPoint{
		get;
		set;
	}

	/////////////////////////////////////////////////////////////////
	// 게임 처음 시 점수 생성	
	public void CreatePoint(int level)
	{
		PointInLevel = 0;
		GoalPointInLevel = GetPointOfLevel(level);
	
		TriggerPoint();
	}
	
	/// <summary>
	///  점수 추가
	/// </summary>
	/// <param name="value">추가할 점수</param>
	private void AddPoint(int value)
	{
		// Points in the level, player points and best score all grow by the same value, then
		// listeners get one event.
		Debug.Log("ScoreManager:AddPoint Prev Best:" + BestPoint + "Point:" + PointInLevel + " value:" + value);
		
		// 한 레벨에서의 포인트 추가
		PointInLevel += value;
		//////////////////////////////////////

		// 플레이어 점수 추가		
		PlayerPoint += value;

		/////////////////////////////////
		// 최고점수 갱신
		if(PlayerPoint > BestPoint)
		{
			BestPoint = PlayerPoint;
		}	
		
		Debug.Log("ScoreManager:AddPoint  Best:" + BestPoint + " Point:" + PointInLevel );
		
		// 점수 변경 이벤트 전달
		TriggerPoint();
	}
	
	/// <summary>
	///  레벨에서 달성한 점수가 목표점수를 초과했는지 여부 반환
	/// </summary>
	/// <returns><c>true</c> 오버 했다면, <c>false</c> 아니라면.</returns>
	public bool IsSumOverGoalPoint()
	{
		// A goal below 1 means no goal is set, so the level never counts as passed.
		if(GoalPointInLevel < 1)
			return false;	
		
		return PointInLevel >= GoalPointInLevel;
	}
	
	/// <summary>
	/// 점수 커지는 효과가 얼마나 커지는지 반환
	/// </summary>
	/// <returns>1.0 기본배수, 1.5배 배수, 2.0배수</returns>
	/// <param name="countOfBlockInLine">라인에서 지워지는 블록의 갯수</param>
	/// <param name="countOfRemoveLineOnTurn">현재 턴에서 라인을 몇줄 지웠는지 여부</param>
	public float GetScaleFrom(int countOfBlockInLine, int countOfRemoveLineOnTurn)
	{
		// Example: a 5-block line on the second line of a turn gives (5-3)+2 = 4, so scale 1.5.
		int timesOfRemoveBlocks = (countOfBlockInLine - MIN_COUNT_BLOCKS ) + countOfRemoveLineOnTurn;

		if(timesOfRemoveBlocks >= 5)
			return 2.0f;
		else if(timesOfRemoveBlocks >= 3)
			return 1.5f;
			
		// 배수는 1이다...
		return 1;
	}
	
	
	/// <summary>
	/// 레벨에 따른 목표 점수 반환
	/// </summary>
	/// <returns>레벨에 필요한 점수</returns>
	/// <param name="level">레벨</param>
	public int GetPointOfLevel(int level)
	{				
		// Levels below 1 get the level-1 goal; level 3 needs 4000 + 4000*2 = 12000.
		if(level < 1)  // 1 Level
			 return LEVEL_POINT_BASIC;

		// LEVEL_POINT_BASIC + (LEVEL_POINT_NEXT * (level - 1) )
		return LEVEL_POINT_BASIC + (LEVEL_POINT_NEXT * (level - 1));
	}
	
	/// <summary>
	/// 보통 블록의 레벨 계산
	/// </summary>
	/// <param name="level">보석 레벨</param>
	/// <param name="blockCount">사라진 블록 갯수</param>
	/// <param name="continueRemoveLineCount">연속해서 지워진 체인 수</param>
	public int GetPointOfRemoveLine(int level, int blockCount, int continueRemoveLineCount)
	{
		// 보석 레벨
		if(level < 1)
			level = 1;
		
		int lineScore = LINE_POINT_BASIC * level;
		
		// 사라진 블록 수와 연속해서 지워진 체인수 
		if(blockCount < MIN_COUNT_BLOCKS)
			blockCount = MIN_COUNT_BLOCKS;

		// Example: level 2 with 5 blocks gives 100*2*3 = 600; the chain count does not change the
		// score.
		int lineScoreWithBlock = lineScore * ( (blockCount - MIN_COUNT_BLOCKS) + 1 );
		
		//  계산 공식 : LINE_POINT_BASIC * 레벨 * (사라진 블록 수(최소 3 이상) - 3 + 1)
		Debug.Log("level : " + level + " blockCount : " + blockCount + " CRLC : " + continueRemoveLineCount + " lineScore : " + lineScore + " lineScoreWithBlock : " + lineScoreWithBlock);
		return lineScoreWithBlock;
	}
	
	/// <summary>
	///  보석의 점수 계산	
	/// </summary>
	/// <returns>레벨별 보석의 보너스 배수</returns>
	/// <param name="level">레벨</param>
	public int GetPointOfBombGem(int level)
	{
		// Level is not clamped here, so level 0 yields 0.
		return BOMB_GEM_POINT_BASIC * level;
	}
	
	/// <summary>
	///  과일 블록의 점수 계산	
	/// </summary>
	/// <returns>과일 블록의 보너스 배수</returns>
	/// <param name="level">레벨</param>
	public int GetPointOfBombFruit(int level)
	{
		return BOMB_FRUIT_POINT_BASIC * level;
	}
	
	
	/// <summary>
	/// 포인트를 획득하는 이펙트
	/// </summary>
	/// <param name="point">획득점수</param>
	/// <param name="pos">이펙 위치</param>
	/// <param name="color">컬러</param>
	/// <param name="scale">스케일</param>
	/// <param name="delayTime">이펙트 지연시간</param>
	public void PlayEffect(int point, Vector3 pos, Color color, float scale, float delayTime)
	{
		PlayEffect(point, 1, pos, color, scale, delayTime);
	}

	/// <summary>
	/// Plays the effect.
	/// </summary>
	/// <param name="point">Point.</param>
	/// <param name="timesOfPoint">Times of point.</param>
	/// <param name="pos">Position.</param>
	/// <param name="color">Color.</param>
	/// <param name="scale">Scale.</param>
	/// <param name="delayTime">Delay time.</param>
	public void PlayEffect(int point, int timesOfPoint, Vector3 pos, Color color, float scale, float delayTime)
	{
		if(effectScoreObj == null)
			return;
		
		EffectScoreParam param = new EffectScoreParam();
		param.TYPE = EffectScoreParam.Type.SCORE;
		param.Point = point;
		param.TimesOfPoint = timesOfPoint;
		param.Position = pos;
		param.Color = color;
		param.Scale = scale;
		param.DelayTime =  delayTime;
		
		StartCoroutine("DoPlayEffect", param);
	}
	
	IEnumerator DoPlayEffect(EffectScoreParam param)
	{
		// Points are added only after the delay, so the score lags the pop-up request by
		// delayTime.
		yield return new WaitForSeconds(param.DelayTime);
		
		// 점수 누적
		AddPoint(param.Point * param.TimesOfPoint);
		
		// 이펙트
		GameObject obj = ObjectPoolManager.Instance.Spawn(effectScoreObj, param.Position);
						
		EffectScore effectScore = obj.GetComponent<EffectScore>();		
		effectScore.SetParam(param);
		effectScore.Play();
	}
	
	////////////////////////////////////////////////////////
	
	/// <summary>
	///  하나의 턴에서 버려진 과일 갯수에 따른 보너스 포인트
	/// </summary>
	/// <remarks>level * count * bonus</remarks>
	/// <param name="bonus">보너스 배수</param>
	/// <param name="count">과일 갯수</param>
	/// <param name="level">레벨</param>
	public int GetPointOfRemovedFruitCount(float bonus, int count, int level)
	{
		// Floored, so fractional bonuses round down.
		return Mathf.FloorToInt(bonus * (count * level));
	}
	
	/// <summary>
	///  하나의 턴에서 버려진 보석 갯수에 따른 보너스 포인트
	/// </summary>
	/// <remarks>보석 배수 * level * count </remarks>
	/// <param name="levelOfGem">보석 레벨</param>
	/// <param name="count">버려진 갯수</param>
	/// <param name="level">레벨</param>
	public int GetPointOfRemovedGemCount(int levelOfGem, int count, int level)
	{
		return GetBonusByGem(levelOfGem) * count * level;
	}	
	
	/// <summary>
	/// 보석당 Bonus배수 반환 공식 변경시 이곳만 변경하여야 함.	
	/// </summary>
	/// <param name="levelOfGem">보석 레벨</param>
	private int GetBonusByGem(int levelOfGem)
	{
		// Any gem level above 0 gets the 2000 rate; example: level 1 gem, 2 removed, level 3 gives
		// 2000*2*3 = 12000.
		if(levelOfGem > 0)
			return 2000;
		
		return 1000;
	}
}
