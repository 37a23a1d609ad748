/*
 * Carries one table event: its type plus an optional object, integer and float. The shorter
 * constructors chain to the full one with null and zero defaults.
 */
using UnityEngine;

public class TableEventParam
{
	public Table.EVENT_TYPE eventType;
	public Object obj;
	/// <summary>
	/// For removal events, GameMessage reads 2 as good taste, 3 as delicious and 4 or more as very
	/// delicious.
	/// </summary>
	public int nValue;
	public float fValue;
	
	public TableEventParam( Table.EVENT_TYPE eventType)
		: this(eventType, null, 0, 0)
	{
		
	}
	
	public TableEventParam( Table.EVENT_TYPE eventType, Object obj)
		: this(eventType, obj, 0, 0)
	{
	}
	
	public TableEventParam( Table.EVENT_TYPE eventType, Object obj, int nValue)
		: this(eventType, obj, nValue, 0)
	{
	}	
	
	public TableEventParam( Table.EVENT_TYPE eventType, Object obj, int nValue, float fValue)
	{
		this.eventType = eventType;
		this.obj = obj;
		this.nValue = nValue;
		this.fValue = fValue;
	}
}
