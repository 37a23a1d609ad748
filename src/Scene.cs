/*
 * Awake logs the sound setting and sets the cursor type; Start resets Time.timeScale to 1;
 * LoadLevel opens the scene named by level.
 */
using UnityEngine;

[AddComponentMenu("FruitsDash/Scene")]
public class Scene : MonoBehaviour
{
	public string level;
	
	void Awake()
	{
		bool is_sound_found = Data.Instance.ConfigSound;
		Debug.Log("Config Sound is " + is_sound_found);

		UIManager.instance.pointerType = UIManager.POINTER_TYPE.HQ_CURSOR;
	}
	
	// Use this for initialization
	void Start () 
	{	
		Time.timeScale = 1;
	}
	
	void LoadLevel()
	{		
		Application.LoadLevel(level);		
	}
}
