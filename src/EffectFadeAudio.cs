using UnityEngine;

/// <summary>
/// Fades the AudioSource on its object: In plays it and raises the volume, Out lowers it and stops.
/// </summary>
[AddComponentMenu("FruitsDash/Effect/FadeAudio")]
public class EffectFadeAudio : MonoBehaviour
{
	public float fadeTime = 1.0f;
	public float volumeMax = 1.0f;
	
	private float direction = 0.0f;
	
	public void In()
	{
		AudioSource source = GetComponent<AudioSource>();
		if (!source.isPlaying)
		{
			source.volume = 0.0f;
			source.Play();
		}
		direction = 1.0f;
	}
	
	public void Out()
	{
		direction = -1.0f;
	}
	
	void Update()
	{
		if (direction == 0.0f)
		{
			return;
		}
		
		AudioSource source = GetComponent<AudioSource>();
		source.volume = Mathf.Clamp(source.volume + direction * volumeMax * Time.deltaTime / fadeTime, 0.0f, volumeMax);
		if (direction > 0.0f && source.volume >= volumeMax)
		{
			direction = 0.0f;
		}
		else if (direction < 0.0f && source.volume <= 0.0f)
		{
			direction = 0.0f;
			source.Stop();
		}
	}
}
