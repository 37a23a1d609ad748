/*
 * Base component for pooled effects. Subclasses override Play and Stop, and spawners trigger Play
 * with SendMessage. Play here only starts an AudioSource if one is attached; SetParam and Stop do
 * nothing unless overridden.
 */
using UnityEngine;

[AddComponentMenu("FruitsDash/Effect/Base")]
public class EffectBase : MonoBehaviour 
{
	// Private Variables
	protected EffectBase.Param	param;
	protected Transform			thisTransform;
	protected bool				running;
	protected float				duration;
	
	// class Param
	public class Param
	{
		public GameObject	callBackTarget;
		public string		callBackMethodName;
		
		public Param()
		{
		}
		
		public Param( GameObject callBackTarget, string callBackMethodName )
		{
			this.callBackTarget = callBackTarget;
			this.callBackMethodName = callBackMethodName;
		}
	};

	
	// Methods
	public virtual void		Awake()
	{
		thisTransform = this.gameObject.transform;
	}
	
	public virtual void		SetParam( UnityEngine.Object obj )
	{
	}
	
	public virtual void		SetParam( GameObject obj )
	{
	}
	
	public virtual void		Play()
	{
		if( null != this.gameObject.GetComponent<AudioSource>() )
		{
			this.gameObject.GetComponent<AudioSource>().Play();
		}
	}
	
	public virtual void		Stop()
	{
	}
	
	public void				SetDuration( float duration )
	{
		this.duration = duration;
	}
	
}
