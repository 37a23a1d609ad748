using UnityEngine;

/// <summary>
/// Fades the PackedSprite on its object. A sprite faded or shown in keeps the state FromOutToIn;
/// FromInToOut and FromCurrentToOut end in OUT with the sprite hidden.
/// </summary>
[AddComponentMenu("FruitsDash/UI/PackedSpriteFade")]
public class PackedSpriteFade : MonoBehaviour
{
	public enum State
	{
		OUT,
		FromOutToIn,
		FromInToOut,
		FromCurrentToOut
	}
	
	public float fadeTime = 1.0f;
	
	private State state = State.OUT;
	private float alpha = 0.0f;
	
	void Awake()
	{
		Alpha(alpha);
	}
	
	public State GetState()
	{
		return state;
	}
	
	public void Show()
	{
		state = State.FromOutToIn;
		Alpha(1.0f);
	}
	
	/// <summary>
	/// FromOutToIn starts from transparent and FromInToOut from opaque; FromCurrentToOut fades from
	/// the alpha the sprite has now.
	/// </summary>
	public void Fade(State state)
	{
		this.state = state;
		switch (state)
		{
			case State.OUT:
			case State.FromOutToIn: Alpha(0.0f); break;
			case State.FromInToOut: Alpha(1.0f); break;
		}
	}
	
	void Update()
	{
		if (state == State.FromOutToIn && alpha < 1.0f)
		{
			Alpha(Mathf.Clamp01(alpha + Time.deltaTime / fadeTime));
		}
		else if (state == State.FromInToOut || state == State.FromCurrentToOut)
		{
			Alpha(Mathf.Clamp01(alpha - Time.deltaTime / fadeTime));
			if (alpha <= 0.0f)
			{
				state = State.OUT;
			}
		}
	}
	
	private void Alpha(float value)
	{
		alpha = value;
		PackedSprite sprite = GetComponent<PackedSprite>();
		Color color = sprite.Color;
		color.a = alpha;
		sprite.Color = color;
		sprite.Hide(alpha <= 0.0f && state != State.FromOutToIn);
	}
}
