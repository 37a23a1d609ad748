/*
 * Hides all child sprites and sprite texts at once, and later restores each one to the visibility
 * it had before. The children are collected once in Awake, so children added after that are not
 * covered.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("Module/UI/Hide")]
public class UIHide : MonoBehaviour
{
    private SpriteBase [] sprites = null;
    private SpriteText [] spriteTexts = null;
    private bool hidden = false;

    private Dictionary<SpriteBase, bool> saveOfsprites = new Dictionary<SpriteBase, bool>();
	private Dictionary<SpriteText, bool> saveOfspriteTexts = new Dictionary<SpriteText, bool>();
	
	void Awake()
    {
        sprites = gameObject.GetComponentsInChildren<SpriteBase>();
        spriteTexts = gameObject.GetComponentsInChildren<SpriteText>();
    }
	
 	public bool IsHidden()
	{
		return hidden;
	}
	
	public void Hide(bool hidden)
    {
        this.hidden = hidden;
		if (hidden) {
	        foreach(SpriteBase sprite in sprites)
	        {
	            // Saving the prior state lets Hide(false) keep sprites that were already hidden
	            // hidden; a second Hide(true) in a row saves true for all of them.
	            saveOfsprites[sprite] = sprite.IsHidden();
	            sprite.Hide(true);
	        }

	        foreach(SpriteText spriteText in spriteTexts)
	        {
                saveOfspriteTexts[spriteText] = spriteText.IsHidden();
				spriteText.Hide(true);
	        }
		} else {
	        foreach(SpriteBase sprite in sprites)
	        {
				// Sprites never recorded by Hide(true) are left as they are.
				if (saveOfsprites.ContainsKey(sprite)) {
	           		sprite.Hide(saveOfsprites[sprite]);
				}
	        }

	        foreach(SpriteText spriteText in spriteTexts)
	        {
				if (saveOfspriteTexts.ContainsKey(spriteText)) {
					spriteText.Hide(saveOfspriteTexts[spriteText]);
				}
	        }
		}
    }
    
}
