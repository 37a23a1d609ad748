/*
 * Drives one pooled fruit piece on the board. SetState sends each state to an animation, an iTween
 * move, or a delayed coroutine that spawns a pooled effect and then returns the piece to
 * ObjectPoolManager. Awake creates the effect pools and resets the Remove and Wave records.
 * OnEnable re-enables the collider and enters IDLE. OnDisable also runs after the piece is
 * unspawned: it returns any saved juice effect, stops tweens and the spin, and calls Clear. Node
 * links the piece to a Table.Node, and SwapNode keeps both sides of that link matched.
 */
using UnityEngine;
using System.Collections;


[AddComponentMenu("FruitsDash/Block")]
public class Block : MonoBehaviour 
{
	public enum KIND
	{
		None,
		AngryApple,
		AngryCherry,
		CrazyOrange,
		FlyingBanana,
		NoBrainHappy,
		NoBrainStupid,
		StupidApple,
		TornadoPineapple,
		TwinAngryCherry,
		Watermelon,
        Grape
	};
	
	public enum STATE
	{
		IDLE,
		DEAD,
		MOVE,
		ROTATE,
		BOMB
	};
	
	/// <summary>
	/// Removal flags that callers read and set; Clear resets able, bomb and changeToGem but leaves
	/// gemLevel unchanged.
	/// </summary>
	public class Remove
	{
		public bool able;
		public bool bomb;
		public bool changeToGem;
		public int gemLevel;
		
		
		public Remove()
		{
		}
		
		public void Clear()
		{
			able = false;
			changeToGem = false;
			bomb = false;
		}
	};

	/// <summary>
	/// Spin state for DoWave: running stops a second coroutine from starting, and eulerAngles holds
	/// the angle that DoWave writes to the transform.
	/// </summary>
	public class Wave
	{
		public bool	running;
		public float delayTime;
		public Vector3 eulerAngles = Vector3.zero;
	
		public Wave()
		{
		}
		
		public void Clear()
		{
			running = false;
			delayTime = 0.0f;
			eulerAngles = Vector3.zero;
		}
	};
	
	// Private Variables
	protected Transform		thisTransform;
	
	// Public Variables
	public KIND				kind;
	[HideInInspector]
	public float			speed = 1.0f;
	public float			bonus;
	
	public Color			scoreColor = Color.white;
	public float			scoreScale = 1.0f;
	
	[HideInInspector]
	public Remove			remove = new Remove();
	[HideInInspector]
	public Wave				wave = new Wave();
	
	private STATE			state;
	/// <summary>
	/// Grid cell this piece occupies; SwapNode expects both this node and the other piece's node to
	/// be non-null.
	/// </summary>
	protected Table.Node	node;
	
	public Animation		aniBody;
	public AnimationClip[]	aniClipsIdle;
	public AnimationClip[]	aniClipsMove;
	public AnimationClip[]	aniClipsRotate;
	private AnimationClip	selectedClip;
	
	public GameObject		effectDead;
	public GameObject		effectBomb;
	public GameObject		effectJuice;
	/// <summary>
	/// Juice effect spawned by StateBomb, kept so OnDisable can return it to the pool if it is
	/// still out.
	/// </summary>
	private GameObject		effectJuiceSave;
    public int              sumPoint;
    public float            delayTimeOfEffectScore;
	
	/// <summary>
	/// Attached child object; it is detached, given a default transform and unspawned before this
	/// piece clears or dies.
	/// </summary>
	protected GameObject	childBlock;
	
	protected int			layerMaskForBomb;
	
	
	// Methods
	protected virtual void	Awake()
	{
		thisTransform = gameObject.transform;

        if (null != effectDead)
        {
            // Effect pools are created up front, one instance for the death effect and 64 each for
            // the bomb and juice effects, so later Spawn calls draw from them.
            ObjectPoolManager.Instance.New(effectDead, 1);
        }

        if (null != effectBomb)
        {
            ObjectPoolManager.Instance.New(effectBomb, 64, false);
        }
        if (null != effectJuice)
        {
            ObjectPoolManager.Instance.New(effectJuice, 64, false);
        }
		
		wave.Clear();
		remove.Clear();
		
		// Mask covering only the Block and Gem layers, computed once.
		layerMaskForBomb = LayerMaskHelper.OnlyIncluding(LayerMask.NameToLayer("Block"), LayerMask.NameToLayer("Gem"));
	}
	
	protected virtual void	OnEnable()
	{
		GetComponent<Collider>().enabled = true;
		SetState(STATE.IDLE);
	}
	
	protected virtual void	OnDisable()
	{
		if (null != effectJuiceSave)
		{
			ObjectPoolManager.Instance.Unspawn(effectJuiceSave);
			effectJuiceSave = null;
		}
		
		GetComponent<Collider>().enabled = false;
		iTween.Stop(gameObject);
		// DoWave can be stopped by name because WaveOn starts it with a string.
		StopCoroutine("DoWave");
		Clear();
	}
	
	public Table.Node		Node 
	{ 
		get { return node; }
		set { node = value; }
	}
	
	public void				Clear()
	{
		UnspawnChildBlockBeforeClearSelf();
		
		node = null;
        sumPoint = 0;
		remove.Clear();
		wave.Clear();
	}
	
	public void				UnspawnChildBlockBeforeClearSelf()
	{
		if (null != childBlock)
		{
			// The child is detached first so it is not unspawned together with this piece, then
			// its transform is reset so it leaves the pool with default position, rotation and
			// scale.
			childBlock.transform.parent = null;
			childBlock.transform.localScale = Vector3.one;
			childBlock.transform.position = Vector3.zero;
			childBlock.transform.rotation = Quaternion.identity;
			
			if (null != ObjectPoolManager.Instance)
			{
				ObjectPoolManager.Instance.Unspawn(childBlock);
			}
			
			childBlock = null;
		}
	}
	
	/// <summary>
	/// Two pieces match when their kinds match, whatever their state or node; null never matches.
	/// </summary>
	public bool				Equals(Block other)
	{
		if (other == null)
		{
			return false;
		}
		
		if (kind == other.kind)
		{
			return true;
		}
		
		return false;
	}
	
	public STATE			GetState()
	{ 
		return state; 
	}

	public void				SetState(STATE state)
	{
		SetState(state, Vector3.zero, 0);
	}

	public void				SetState(STATE state, float delayTime)
	{
		SetState(state, Vector3.zero, delayTime);
	}

	public void				SetState(STATE state, Vector3 pos)
	{
		SetState(state, pos, 0);
	}
	
	/// <summary>
	/// Stores the state, then runs its entry action; pos is used only by MOVE and delayTime only by
	/// DEAD and BOMB.
	/// </summary>
	public void				SetState(STATE state, Vector3 pos, float delayTime)
	{
		this.state = state;
		
		switch (this.state)
		{
			case STATE.IDLE:   StateIdle(); break;
			case STATE.DEAD:   StateDead(delayTime); break;
			case STATE.MOVE:   StateMove(pos); break;
			case STATE.ROTATE: StateRotate(); break;
			case STATE.BOMB:   StateBomb(delayTime); break;
		}
	}
	
	protected void			StateIdle()
	{
		PlayAniIdle();
	}
	
	protected void			StateDead(float delayTime)
	{
		// After delayTime seconds the piece plays its death effect and returns itself to the pool.
		StartCoroutine("DoStateDead", delayTime);
	}
	
	private IEnumerator		DoStateDead(float delayTime)
	{
		yield return new WaitForSeconds(delayTime);

		if (effectDead != null)
		{
		    GameObject go = ObjectPoolManager.Instance.Spawn(effectDead, thisTransform.position);
		    go.SendMessage("Play");
		}
		
		// DestroyObject
		UnspawnChildBlockBeforeClearSelf();
		// Unspawning disables this object, so OnDisable then runs and clears the node, score and
		// flags.
		ObjectPoolManager.Instance.Unspawn(this.gameObject);
	}
	
	protected void			StateMove(Vector3 dest)
	{
		MoveTo(dest);
	}
	
	protected void			StateRotate()
	{
	    PlayAniRotate();
	}
	
	protected void			StateBomb(float delayTime)
	{
		// Integer Random.Range excludes the upper bound, so 7 of the 10 values pass: a 70% chance
		// of a juice splash.
		if (null != effectJuice && Random.Range(0, 10) < 7)
		{
			effectJuiceSave = ObjectPoolManager.Instance.Spawn(effectJuice, thisTransform.position);
			effectJuiceSave.SendMessage("Play");
		}
		StartCoroutine("DoStateBomb", delayTime);
	}
	
	private IEnumerator		DoStateBomb(float delayTime)
	{
		yield return new WaitForSeconds(delayTime);

		if (effectDead != null)
		{
		    GameObject go = ObjectPoolManager.Instance.Spawn(effectDead, thisTransform.position);
		    go.SendMessage("Play");
		}
		
		// DestroyObject
		UnspawnChildBlockBeforeClearSelf();
		ObjectPoolManager.Instance.Unspawn(this.gameObject);
	}
	
	private void			PlayAniIdle()
	{
		// Each PlayAni method picks a random clip from its array, sets it to ping-pong and sets
		// every animation state's speed (2 here, 4 for move, 3 for rotate) before playing it.
		if (null == aniBody || aniClipsIdle.Length <= 0)
		{
			return;
		}
		
		selectedClip = aniClipsIdle[Random.Range(0, aniClipsIdle.Length)];
		selectedClip.wrapMode = WrapMode.PingPong;
		foreach (AnimationState anim in aniBody)
		{
			anim.speed = 2.0f;
		}
		
		aniBody.Play(selectedClip.name);
	}
	
	private void			PlayAniMove()
	{
		if (null == aniBody || aniClipsMove.Length <= 0)
		{
			return;
		}
		
		aniBody.Stop();
		
		selectedClip = aniClipsMove[Random.Range(0, aniClipsMove.Length)];
		
		selectedClip.wrapMode = WrapMode.PingPong;
		foreach (AnimationState anim in aniBody)
		{
			anim.speed = 4.0f;
		}
		
		aniBody.Play(selectedClip.name);
	}
	
	private void			PlayAniRotate()
	{
		if (null == aniBody || aniClipsRotate.Length <= 0)
		{
			return;
		}
		
		// While any clip is playing, this call only stops it; a rotate clip starts only on a call
		// made while nothing plays.
		if (aniBody.isPlaying)
		{
			aniBody.Stop();
		}
		else
		{
			selectedClip = aniClipsRotate[Random.Range(0, aniClipsRotate.Length)];
			selectedClip.wrapMode = WrapMode.PingPong;
			foreach (AnimationState anim in aniBody)
			{
				anim.speed = 3.0f;
			}
			
			
			aniBody.Play(selectedClip.name);
		}
	}

	private void			MoveTo(Vector3 dest)
	{
		// On arrival iTween calls CompleteMoveTo by name, which returns the piece to IDLE.
		iTween.MoveTo(gameObject, iTween.Hash("position", dest, "speed", this.speed, "easetype", iTween.EaseType.easeInOutQuad, "oncomplete", "CompleteMoveTo"));
	}
	
	private void			CompleteMoveTo()
	{
		SetState(STATE.IDLE);
	}
	
	/// <summary>
	/// Swaps cells between two pieces and points each node back at its new block, so node.block and
	/// block.node stay matched.
	/// </summary>
	public void				SwapNode(Block other)
	{
		Table.Node node = this.node;
		this.node = other.node;
		other.node = node;
		this.node.block = this;
		other.node.block = other;
	}
	
	public void             WaveOn()
	{
		// A call while the spin runs, or while the object is inactive, only resets the angle to
		// zero, so a running spin restarts its two turns.
		if (false == wave.running && gameObject.active)
		{
	        StartCoroutine("DoWave");
		}
		else
		{
			wave.eulerAngles = Vector3.zero;
		}
	}

    private IEnumerator		DoWave()
    {
		wave.running = true;
		
		while (wave.running)
		{
			yield return null;

            // At 900 degrees per second the angle reaches 720, two full turns, after 0.8 s; it
            // then resets to zero, and that zero rotation is written before the loop ends.
            wave.eulerAngles.y += Time.deltaTime * 900.0f;

            if ( wave.eulerAngles.y >= 720.0f )
			{
				wave.running = false;
                wave.eulerAngles = Vector3.zero;
	        }
	        
	        thisTransform.eulerAngles = wave.eulerAngles;
		}
	}
	
	protected void			ActiveBomb(float delayTime)
	{
		// Setting bomb first makes later Bomb calls do nothing until remove.Clear runs.
		remove.bomb = true;
		StartCoroutine("DoActiveBomb", delayTime);
	}
	
	/// <summary>
	/// After the delay this only plays the bomb effect at the piece's position; the piece itself
	/// stays spawned.
	/// </summary>
	private IEnumerator		DoActiveBomb(float delayTime)
	{
		yield return new WaitForSeconds(delayTime);
		
		if (effectBomb != null)
		{
			GameObject go = ObjectPoolManager.Instance.Spawn(effectBomb, thisTransform.position);
			go.SendMessage("Play");
		}
	}

	public virtual void		Bomb(float delayTime)
	{
        if (false == remove.bomb)
        {
            ActiveBomb(delayTime);
        }
	}
	
	protected virtual void	OnDrawGizmos()
	{
		if (remove.able)
		{
		}
	}
}
