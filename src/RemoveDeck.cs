using UnityEngine;
using System.Collections.Generic;

/// <summary>
///  하나의 턴에서 지워진 블록들에 대한 정보를 기록
/// </summary>
[AddComponentMenu("FruitsDash/RemoveDeck")]
public class RemoveDeck : MonoBehaviour 
{
	private static RemoveDeck s_instance = null;
	
	private bool awaked = false;
	private bool started = false;
	
	public class Bonus
	{
		public Block.KIND kind;
		public bool isGem;
		public int levelOfGem;
		public int point;
	}
	
	[HideInInspector] public int removeLineCount = 0;
	private List<Gem> removeGems = new List<Gem>();
	
	//  KIND와 지워진 카운트를 기록
	[HideInInspector] public Dictionary<Block.KIND, int> removedFruitCount = new Dictionary<Block.KIND, int>();
	// 과일별 배수를 기록
	public Dictionary<Block.KIND, float> fruitBonus = new Dictionary<Block.KIND, float>();
	
  	// 보석 레벨과 카운트를 기록
	[HideInInspector] public Dictionary<int, int> removedGemCount = new Dictionary<int, int>();

	public static RemoveDeck Instance 
	{
		get 
		{
			if (s_instance == null)
			{
				RemoveDeck obj = FindObjectOfType(typeof (RemoveDeck)) as RemoveDeck;
				
				if (obj != null)
					obj.Awake(); // we want Awake to be called before other scripts access RemoveDeck.Instance

				s_instance = obj;

				if (s_instance == null && Application.isEditor)
					Debug.LogError("Could not locate a RemoveDeck object. You have to have exactly one RemoveDeck in the scene.");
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
	}	

	void Start()
	{
		if (started)
			return;
		
		started = true;
		
		// Per-kind multipliers; kinds missing here make CalculatePointByFruit throw on lookup.
		fruitBonus[Block.KIND.StupidApple] = 5f;
		fruitBonus[Block.KIND.NoBrainHappy] = 6f;
		fruitBonus[Block.KIND.FlyingBanana] = 7f;
		fruitBonus[Block.KIND.CrazyOrange] = 8f;
		fruitBonus[Block.KIND.Grape] = 10f;
		fruitBonus[Block.KIND.TornadoPineapple] = 12f;
		fruitBonus[Block.KIND.Watermelon] = 15f;		
		
		removedFruitCount[Block.KIND.StupidApple] = 0;
		removedFruitCount[Block.KIND.NoBrainHappy] = 0;
		removedFruitCount[Block.KIND.FlyingBanana] = 0;
		removedFruitCount[Block.KIND.CrazyOrange] = 0;
		removedFruitCount[Block.KIND.Grape] = 0;
		removedFruitCount[Block.KIND.TornadoPineapple] = 0;
		removedFruitCount[Block.KIND.Watermelon] = 0;
		
		// Only gem levels 0 and 1 are keyed; IncreaseRemovedBlockCount throws for any other level.
		removedGemCount[0] = 0;
		removedGemCount[1] = 0;
	}

	/// <summary>
	/// 지워진 블럭(과일, 보석) KIND/Level의 카운트 초기화
	/// </summary>
	public void ClearBlockCount()
	{
		System.Array kinds = System.Enum.GetValues(typeof(Block.KIND));
		foreach(Block.KIND kind in kinds)
		{
			if(removedFruitCount.ContainsKey(kind))
			{
				removedFruitCount[kind] = 0;
				Debug.Log("ClearBlockCount removedFruitCount:" + kind);
			}			
		}
		
		// Walks keys 0..Count-1, which covers the keys only while they stay consecutive from 0.
		for(int i=0; i<removedGemCount.Count; i++)
		{
			if(removedGemCount.ContainsKey(i))
			{
				removedGemCount[i] = 0;
				Debug.Log("ClearBlockCount removedGemCount:" + i);
			}			
		}				
	}

	/// <summary>
	///  지워진 과일 블럭의 KIND별 카운트 기록
	/// </summary>
	/// <param name="block">지워진 블럭</param>
	public void IncreaseRemovedBlockCount(Block block)
	{
		if(block is Gem)
		{
			int level = ((Gem)block).levelOfGem;
			// The key must already exist; the increment does not add new keys.
			removedGemCount[level]++;
		}
		else
		{
			removedFruitCount[block.kind]++;
		}
	}

	/// <summary>
	///  하나의 턴에 지워진 블록 초기화
	/// </summary>
	public void ClearRemoveGem()
	{
		removeGems.Clear();
	}

	/// <summary>
	///  하나의 턴에 지워진 블록 추가 
	/// </summary>
	/// <param name="gem">지워진 보석</param>
	public void AddRemoveGem(Gem gem)
	{
		removeGems.Add(gem);
	}
	
	/// <summary>
	///  하나의 턴에 지워진 모든 블록 가져오기 
	/// </summary>
	public List<Gem> GetRemoveGem()
	{
		// Returns the live list, so callers see later additions and a Clear.
		return removeGems;
	}	
	
	/// <summary>
	///  과일 KIND별로 보너스 포인트 계산
	/// </summary>
	public List<Bonus> CalculatePointByFruits(int level)
	{		
		List<Bonus> pointList = new List<Bonus>();				
		
		foreach(KeyValuePair<Block.KIND, int> entry in removedFruitCount)
		{
			if(entry.Value > 0)
			{
				// Example: Grape bonus 10, 3 fruits, level 2 gives 60 points.
				int point = ScoreManager.Instance.GetPointOfRemovedFruitCount(fruitBonus[entry.Key], entry.Value, level);
				
				// A zero result, e.g. at level 0, adds no entry.
				if(point > 0)
				{
					Bonus bonus = new Bonus();
					bonus.isGem = false;
					bonus.kind = entry.Key;
					bonus.point = point;
					
					pointList.Add(bonus);
				}
			}
		}
		
		return pointList;
	}
	
	public int CalculatePointByFruit(Block.KIND kind, int level)
	{
		return ScoreManager.Instance.GetPointOfRemovedFruitCount(fruitBonus[kind], removedFruitCount[kind], level);
	}
	
	/// <summary>
	///  보석 Level별로 보너스 포인트 계산
	/// </summary>
	public List<Bonus> CalculatePointByGems(int level)
	{
		List<Bonus> pointList = new List<Bonus>();
		
		foreach(KeyValuePair<int, int> entry in removedGemCount)
		{
			if(entry.Value > 0)
			{
				Bonus bonus = new Bonus();
				bonus.isGem = true;
				bonus.levelOfGem = entry.Key;
				// Gem entries are added even when the point is zero, unlike fruit entries.
				bonus.point = ScoreManager.Instance.GetPointOfRemovedGemCount(entry.Key, entry.Value, level);
				
				pointList.Add(bonus);
			}
		}
				
		return pointList;
	}

	/// <summary>
	///  보석 Level 하나의 보너스 포인트 계산
	/// </summary>
	public int CalculatePointByGem(int id, int level)
	{
		return ScoreManager.Instance.GetPointOfRemovedGemCount(id, removedGemCount[id], level);
	}
}
