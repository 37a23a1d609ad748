using UnityEngine;
using System.Collections;

/// <summary>
///  게임 상단에 표시될 메시지 (최고의 맛, 맛있어~, 겨왕 맛있어)
/// </summary>
[AddComponentMenu("FruitsDash/Game/Message")]
public class GameMessage : MonoBehaviour
{
	/// <summary>
	///  메시지 타입
	/// </summary>
	public enum Type
	{
		GO,
		LEVEL,
		LEVEL_UP,
		GOOD_TASTE,
		DELICIOUS,
		VERY_DELICIOUS,
	}
	
	public GameManager gameMgr;
	public Table table;
	public PackedSprite sprGoodTaste;
	public PackedSprite sprDelicious;
	public PackedSprite sprVeryDelicious;
	public PackedSprite sprGo;
	public PackedSprite sprLevel;
	public PackedSprite sprLevelUp;
	public UINumbers uiNumbers;
	
	private PackedSprite[] childSprites;
	private float   	   factor;
	private bool		   running;
	private Transform      thisTransform;
	
	// 각 메시지 효과음
	public AudioSource sndGo;
	public AudioSource sndGoodTaste;
	public AudioSource sndDelicious;
	public AudioSource sndVeryDelicious;
	public AudioSource sndLevelUp;
	
	/// <summary>
	///  Unity Awake
	/// </summary>
	public void Awake()
	{
		childSprites = gameObject.GetComponentsInChildren<PackedSprite>();
		thisTransform = gameObject.transform;
	}
	
	/// <summary>
	///  Unity OnEnable - 이벤트 핸들러 등록
	/// </summary>
	private void OnEnable()
	{
		// Handlers are removed in OnDisable, so both references must still be set when the object
		// is disabled.
		gameMgr.nextLevelEventHandler += new GameManager.NextLevelDelegate(EventNextLevel);
		table.triggerEventHandler += new Table.TriggerDelegate(EventTable);
	}
	
	/// <summary>
	///  Unity OnDisable - 이벤트 핸들러 등록해제
	/// </summary>
	private void OnDisable()
	{
		gameMgr.nextLevelEventHandler -= new GameManager.NextLevelDelegate(EventNextLevel);
		table.triggerEventHandler -= new Table.TriggerDelegate(EventTable);
	}
	
	/// <summary>
	///  숨기기/보이기
	/// </summary>
	/// <param name="hide">true 숨김, false 보이기</param>
	private void Hide(bool hide)
	{
		foreach(PackedSprite sprite in childSprites)
		{
			sprite.Hide(hide);
		}
	}
	
	/// <summary>
	///  메시지 보이기
	///  시간모드 적용시 시간 보너스 부여
	/// </summary>
	/// <param name="type">GameMessage.Type</param>
	public void Show(Type type)
	{
		Show(type, 0);
	}
	
	public void Show(Type type, int number)
	{
		// All child sprites are hidden first so only the sprite of this type stays visible; Alpha
		// then fades only the visible ones.
		Hide(true);
		// Alpha starts above 1 so the message stays fully opaque for a while before the fade
		// shows; at half a unit per second, 1.2 lasts 2.4 seconds and 1.5 lasts 3 seconds.
		factor = 1.2f;
		
		// 타입별 이미지 보이기 + 사운드 재생
		switch(type)
		{
		case Type.GOOD_TASTE:		
			sprGoodTaste.Hide(false);
			sndGoodTaste.Play();
			break;
				
		case Type.DELICIOUS:
			sprDelicious.Hide(false);
			sndDelicious.Play();
			break;
				
		case Type.VERY_DELICIOUS:
			sprVeryDelicious.Hide(false);
			sndVeryDelicious.Play();
			break;
				
		case Type.GO:
			factor = 1.5f;
			sprGo.Hide(false);
			sndGo.Play();
			break;
				
		case Type.LEVEL:
			factor = 1.5f;
			sprLevel.Hide(false);
			uiNumbers.Hide(false);
			uiNumbers.SetNumber(number);
			break;
				
		case Type.LEVEL_UP:
			factor = 1.5f;
			sprLevelUp.Hide(false);
			sndLevelUp.Play();
			break;
		}
		
		Alpha(factor);
		
		// A second Show during a running fade does not start another coroutine; resetting factor
		// restarts the same fade.
		if(false == running)
		{
			StartCoroutine("DoShow");
		}
		
		///////////////////////////////////////////////
		// 시간모드 적용
		if( Data.Instance.GameMode == Data.Mode.TIME)
		{
			// Bonus seconds apply only to chain praise; GO, LEVEL and LEVEL_UP add no time.
			float addSeconds = 0;
			
			switch(type)
			{
				case Type.GOOD_TASTE: addSeconds = 2; break;	
				case Type.DELICIOUS: addSeconds = 3; break;	        
				case Type.VERY_DELICIOUS : addSeconds = 5; break;
			}
			
			if(addSeconds > 0)
				gameMgr.AddTime(addSeconds, true, thisTransform.position);
		}
	}

	/// <summary>
	/// 메시지 보이기 Coroutines
	/// </summary>	
	private IEnumerator DoShow()
	{
		// 서서히 사라지기...
		running = true;
		while(running)
		{
			yield return null;
			
			// Fades half an alpha unit per second regardless of frame rate.
			factor -= Time.deltaTime/2.0f;
			
			Alpha(factor);
			
			if(factor <= 0.0f)
			{
				running = false;
			}
		}
		
		Hide(true);
	}

	/// <summary>
	/// 알파채널 값 설정	
	/// </summary>
	/// <param name="factor">알파값</param>
	private void Alpha(float factor)
	{
		// Hidden sprites keep their old alpha and only get updated once shown again.
		foreach(PackedSprite sprite in childSprites)
		{
			if(sprite.IsHidden() == false)
			{
				Color color = sprite.Color;
				color.a = factor;
				sprite.Color = color;
			}
		}
	}
	
	/// <summary>
	///  GameManager 이벤트 핸들러
	/// </summary>
	/// <param name="level">레벨</param>
	/// <param name="flagLevelUp">레벨업 여부</param>
	private void EventNextLevel(int level, bool flagLevelUp)
	{
		// 레벨업 상황이라면...
		if(flagLevelUp == true)
		{
			// Level Up 보여주기
			Show(Type.LEVEL_UP);
		}
		else
		{
			// 레벨이 1이라면 Go, 아니라면 number 출력
			if(1 == level)
				Show(Type.GO);
			else
				Show(Type.LEVEL, level);
		}
	}	
	
	/// <summary>
	/// Table 이벤트 핸들러
	/// </summary>
	/// <param name="param">테이블 이벤트 정보</param>
	private void EventTable(TableEventParam param)
	{
		// 라인삭제 상황에서 연속 삭제를 달성했다면...
		if( param.eventType == Table.EVENT_TYPE.COMPLETE_REMOVE_BLOCKS )
		{
			// nValue is the chain count; 1 or less shows nothing, and 4 or more always shows the
			// top message.
			if( param.nValue >= 4 )
				Show(Type.VERY_DELICIOUS);
			else if( param.nValue >= 3 )
				Show(Type.DELICIOUS);
			else if( param.nValue >= 2 )
				Show(Type.GOOD_TASTE);
		}
	}
}
