/*
 * Carries an index field and has no behavior of its own.
 */
using UnityEngine;

public class UIBonus : MonoBehaviour 
{
	public int index;
	
	
}
