/*
 * Unity component holding an integer ID, written by SetID and read by GetID.
 */
using UnityEngine;


[System.Serializable]
public class ObjectPoolID : MonoBehaviour
{
	/// <summary>
	/// Reads as FAILED (-1) until SetID assigns a value.
	/// </summary>
	public int ID = FAILED;
	public const int FAILED = -1;
	
	public ObjectPoolID ()
	{
	}
	
	public void SetID (int id)
	{
		ID = id;
	}
	
	public int GetID ()
	{
		return ID;
	}
	
}
