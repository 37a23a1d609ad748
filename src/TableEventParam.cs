using UnityEngine;

/// <summary>
/// Only nValue is read by GameMessage, as the chain count for COMPLETE_REMOVE_BLOCKS.
/// </summary>
public class TableEventParam
{
	public Table.EVET_TYPE evetType;
	public Object obj;
	public int nValue;
	public float fVlaue;
	
	/// <summary>
	/// Shorter constructors default obj to null and both values to 0.
	/// </summary>
	public TableEventParam( Table.EVET_TYPE evetType)
		: this(evetType, null, 0, 0)
	{
		
	}
	
	public TableEventParam( Table.EVET_TYPE evetType, Object obj)
		: this(evetType, obj, 0, 0)
	{
	}
	
	public TableEventParam( Table.EVET_TYPE evetType, Object obj, int nValue)
		: this(evetType, obj, nValue, 0)
	{
	}	
	
	public TableEventParam( Table.EVET_TYPE evetType, Object obj, int nValue, float fVlaue)
	{
		this.evetType = evetType;
		this.obj = obj;
		this.nValue = nValue;
		this.fVlaue = fVlaue;
	}
}
