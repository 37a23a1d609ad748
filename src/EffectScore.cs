/*
 * Floating score or time label. EffectScoreParam carries the values, and SetParam writes text,
 * colour and scale into the SpriteText, so SetParam must be called before Play. Play lifts the
 * effect 8 units and sets z to -10. DoMove then drifts it upward at 8 units per second, holds full
 * colour for 0.75 s, fades alpha by one unit per second, and returns the object to the pool once
 * alpha reaches zero.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Derives from UnityEngine.Object so it fits the SetParam(UnityEngine.Object) overload.
/// </summary>
public class EffectScoreParam : UnityEngine.Object
{
    public enum Type
    {
        SCORE,
        TIME
    }

    public EffectScoreParam()
    {
    }

    public EffectScoreParam.Type    TYPE { get; set; }
    public int                      Point { get; set; }
    public int                      TimesOfPoint { get; set; }
    public Vector3                  Position { get; set; }
    public Color                    Color { get; set; }
    public float                    Scale { get; set; }

    public float                    DelayTime { get; set; }
};


[AddComponentMenu("FruitsDash/Effect/Score")]
public class EffectScore : EffectBase 
{
	// Inspector Variables
	public SpriteText	sprText;
	
	// Private Variables
	private Color				currentColor;
	private EffectScoreParam    scoreParam;
	
	private float				VISIBLE_TIME = 0.75f;
	private Vector3				velocity        = new Vector3(0.0f, 8.0f, 0.0f);
	private Vector3				POSITION_OFFSET = new Vector3(0.0f, 8.0f, -10.0f);
	
	
	// Methods
	public override void		Awake() 
	{
		base.Awake();
	}
	
	public override void		SetParam(UnityEngine.Object obj)
	{
        if (obj is EffectScoreParam)
		{
            scoreParam = (EffectScoreParam)obj;
            // TIME shows Point as seconds, so 5 gives #5sec; otherwise the product is shown, so
            // Point 10 and TimesOfPoint 3 give #30.
            if (scoreParam.TYPE == EffectScoreParam.Type.TIME)
            {
                sprText.Text = "#" + scoreParam.Point + "sec";
            }
            else
            {
                sprText.Text = "#" + (scoreParam.Point * scoreParam.TimesOfPoint).ToString();
            }

		    sprText.Color = scoreParam.Color;
		    sprText.transform.localScale = new Vector3(scoreParam.Scale, scoreParam.Scale, scoreParam.Scale);
        }
	}
	
	public override void		Play()
	{
		base.Play();
		
		if (scoreParam.TYPE == EffectScoreParam.Type.TIME)
		{
			// Time labels replace the scale from SetParam with a fixed 1.2.
			sprText.transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
		}
		
		Vector3 pos = thisTransform.position;
		pos.y += POSITION_OFFSET.y;
		pos.z = POSITION_OFFSET.z;
		thisTransform.position = pos;
		
		duration = VISIBLE_TIME;
		currentColor = sprText.Color;
        StartCoroutine("DoMove");
	}
	
	private IEnumerator			DoMove()
	{
		running = true;
		
		while (running)
		{
			yield return null;
			
			thisTransform.position += velocity * Time.deltaTime;
			
			if (duration > 0)
			{
				duration -= Time.deltaTime;
			}
			else
			{
				// The colour is applied before the decrement, so each frame shows the previous
				// frame's alpha; starting from 1, the fade takes about one second.
				sprText.Color = currentColor;
				if (currentColor.a > 0)
				{
					currentColor.a -= Time.deltaTime;
					if (currentColor.a < 0.0f)
					{
						currentColor.a = 0.0f;
					}
				}
				else
				{
					running = false;
				}
			}
		}
		
		ObjectPoolManager.Instance.Unspawn(this.gameObject);
	}
}
