using UnityEngine;

/// <summary>
/// Slides its panel to a position.
/// </summary>
[AddComponentMenu("Module/UI/Mover")]
public class UIMover : MonoBehaviour
{
	public float time = 0.3f;
	
	public void MoveTo(Vector3 position)
	{
		iTween.MoveTo(gameObject, iTween.Hash("position", position, "time", time, "easetype", iTween.EaseType.easeInOutQuad));
	}
}
