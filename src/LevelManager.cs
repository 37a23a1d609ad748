/*
 * Start and Update are empty, so the component does nothing yet.
 */
using UnityEngine;

[AddComponentMenu("FruitsDash/LevelManager")]
public class LevelManager : MonoBehaviour 
{
	void Start () {
	
	}
	
	void Update () {
	
	}
}
