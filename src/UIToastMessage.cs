/*
 * Shows a text message fully opaque for three seconds, then fades it to transparent and hides it.
 * A single coroutine does the timing. Calling Show while it is running only resets the text,
 * colour and timers.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("FruitsDash/UI/ToastMessage")]
public class UIToastMessage : MonoBehaviour 
{
    private const float DELAY_TIME = 3f;

    SpriteText sprText;
	
	Color colorOfOrigin;
	Color colorOfAlpha;
	
	float timeOfBlending;
	float timeOfVisible;
	bool running;

	void Awake () 
	{
        sprText = gameObject.GetComponent<SpriteText>();
		
		// The transparent copy of the starting colour is the end point of the fade.
		colorOfAlpha = colorOfOrigin = sprText.Color;
		colorOfAlpha.a = 0;	// * hide to Alpha
	}
	
	public void Show(string msg) 
	{
		sprText.Text = msg;
		sprText.Color = colorOfOrigin;
		sprText.Hide(false);
		
		timeOfVisible = DELAY_TIME;
		timeOfBlending = 0;
		
		// The running flag prevents a second coroutine, so a new message simply restarts the three
		// second wait.
		if (!running) StartCoroutine("DoShow");
	}

	IEnumerator DoShow() 
	{
		running = true;
		
		while (running) 
		{
			yield return null;
			
			if (timeOfVisible > 0) 
			{
				timeOfVisible -= Time.deltaTime;
			}
			else 
			{
				timeOfBlending += Time.deltaTime;
				// Lerp clamps its factor at 1, so the fade lasts about one second. The loop exits
				// once alpha reaches 0.
				sprText.Color = Color.Lerp(colorOfOrigin, colorOfAlpha, timeOfBlending);
				
				if (sprText.Color.a <= 0) break;
			}
		}
		
		running = false;
		sprText.Hide(true);
	}

	void OnDisable()
	{
		// Disabling the object stops the coroutine, so the next Show must start a new one.
		running = false;
	}
}
