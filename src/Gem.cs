/*
 * Gives a table block per-level gem settings, a time icon and a chain blast. SetGemLevel clamps
 * the level into gemItems and swaps the material. In time mode it also spawns a pooled time icon.
 * Bomb grows a delay shared by every gem, flags gems above level 0, bombs neighbors and releases
 * the icon.
 */
using UnityEngine;

[System.Serializable]
public class GemItem
{
	public int blocks;
	public Material material;
	public Color colorAtTimeMode = Color.white;	
	public GemEffectType typeAtClassicMode;
	public float timeAtTimeMode;	
}

[AddComponentMenu("FruitsDash/Gem")]
public class Gem : Block
{
	// 상속받는 자식 Block이 위치하는 공간의 Parent GameObject
	public GameObject rootOfChildBlock;
	
	/// <summary>
	/// Found once in Awake, and SetGemLevel writes its material, so Awake must have run first.
	/// </summary>
	private SkinnedMeshRenderer renderer;
	
	public GemItem[] gemItems;
	[HideInInspector] public int levelOfGem = 0;
	
	public static float SUM_DELAY_TIME_BY_BOMB = 0f;
	public static bool CLEAR_ALL_FLAG = false;
	
	private const float DELAY_TIME_BY_BOMB = 0.2f;
	
	public GameObject catchedEffectTime;
	
	private GameObject effectTime;
	
	protected override void Awake()
	{
		base.Awake();	
		
		renderer = GetComponentInChildren<SkinnedMeshRenderer>();
	}

	protected override void OnEnable()
	{
		base.OnEnable();
	}

	protected override void OnDisable()
	{
		base.OnDisable();
		
		// Reset so a reused gem starts at level 0 until SetGemLevel is called again.
		levelOfGem = 0;
	}
	
	public void SetGemLevel(int level)
	{
		// With two gemItems, a level of 5 becomes 1 and -3 becomes 0.
		levelOfGem = Mathf.Clamp(level, 0, gemItems.Length - 1);
		
		renderer.material = gemItems[levelOfGem].material;
		
		/////////////////////////////////////
		// 시간 모드
		if(Data.Instance.GameMode == Data.Mode.TIME)
		{
			// 시간 아이콘 생성
			effectTime = ObjectPoolManager.Instance.Spawn(catchedEffectTime);
			effectTime.transform.parent = gameObject.transform;
			effectTime.transform.localPosition = new Vector3(0, 5f, -10);
			effectTime.transform.localRotation = Quaternion.identity;
			
			EffectScoreParam param = new EffectScoreParam();
			param.TYPE = EffectScoreParam.Type.TIME;
			// The cast drops the fraction, so 2.7 seconds shows as 2.
			param.Point = (int)GetGemItem().timeAtTimeMode;
			param.Color = GetGemItem().colorAtTimeMode;
			param.Scale = 0.4f;		
			
			effectTime.SendMessage("SetParam", param);
		}
	}
	
	public GemItem GetGemItem()
	{
		return gemItems[levelOfGem];
	}

	public void AddChildBlock(GameObject block)
	{		
		// 파괴야 함.
		Block blockScr = block.GetComponent<Block>();
		// Any child of the incoming block is unspawned before that block is parented under
		// rootOfChildBlock at 0.55 scale.
		blockScr.UnspawnChildBlockBeforeClearSelf();
		
		
		childBlock = block;
		childBlock.transform.parent = rootOfChildBlock.transform;
		childBlock.transform.localScale = new Vector3(0.55f, 0.55f, 0.55f);
		childBlock.transform.localPosition = new Vector3(0, 5f, 0);
		childBlock.transform.localRotation = Quaternion.identity;
	}
	
	public override void Bomb(float delayTime)
	{
		//이미 지워지는 중이라면 Skip
		if( remove.bomb )
			return;
		
		//자신이 Gem이라 Gem 인접셀 파괴	
		SUM_DELAY_TIME_BY_BOMB += DELAY_TIME_BY_BOMB;
				
		// The sum is static, so each gem bombed adds 0.2 first: the first gem waits 0.2, the
		// second 0.4, staggering the blasts.
		ActiveBomb(SUM_DELAY_TIME_BY_BOMB);
		
		if(levelOfGem > 0)
		{
			CLEAR_ALL_FLAG = true;
		}
		
		// Neighbors get the caller's delayTime, not the accumulated sum.
		BombStar(delayTime);			
		
		/////////////////////////////////////
		// 시간 모드
		if(Data.Instance.GameMode == Data.Mode.TIME && effectTime != null)
		{
			effectTime.transform.parent = null;
			effectTime.SendMessage("Play");
			// Detached and cleared so the icon stays where the gem was and plays only once.
			effectTime = null;						
		}
		/////////////////////////////////////
	}
	
	private void BombStar(float delayTime)
	{
		foreach(Table.Node node in Node.neighbors)
		{
			if(node != null && node.block != null)
				node.block.SendMessage("Bomb", delayTime);
		}
	}
}
