// Stand-in for the sprite UI library the game's scenes are built with: sprites, texts, buttons,
// progress bars, scroll lists, screen placement and the UI manager. Nothing is drawn: these keep
// the state the scripts set and read, and the host prints it.
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class TextureAnim
{
    public string name;
    public float length;

    public TextureAnim(string name, float length) { this.name = name; this.length = length; }
}

public class SpriteBase : MonoBehaviour
{
    public delegate void AnimCompleteDelegate(SpriteBase sprite);

    bool hidden;
    Color color = Color.white;

    public Color Color { get { return color; } set { color = value; } }
    public void Hide(bool hide) { hidden = hide; }
    public bool IsHidden() { return hidden; }
}

/// <summary>PlayAnim plays for the animation's length, then calls the completion delegate.</summary>
public class PackedSprite : SpriteBase
{
    public TextureAnim[] textureAnimations = new TextureAnim[0];
    AnimCompleteDelegate animComplete;
    float remaining;
    bool playing;

    /// <summary>The name of the animation played last.</summary>
    public string Anim { get; private set; }

    public void SetAnimCompleteDelegate(AnimCompleteDelegate del) { animComplete = del; }

    public void PlayAnim(string name)
    {
        foreach (TextureAnim anim in textureAnimations)
            if (anim.name == name) { Play(anim); return; }
        Debug.LogWarning("PackedSprite " + this.name + " has no animation " + name);
    }

    public void PlayAnim(int index) { Play(textureAnimations[index]); }

    void Play(TextureAnim anim)
    {
        Anim = anim.name;
        remaining = anim.length;
        playing = true;
    }

    void Update()
    {
        if (!playing) return;
        remaining -= Time.deltaTime;
        if (remaining > 0) return;
        playing = false;
        if (animComplete != null) animComplete(this);
    }
}

public class AutoSpriteControlBase : SpriteBase
{
    public bool controlIsEnabled = true;
}

public class UIButton : AutoSpriteControlBase
{
    public enum CONTROL_STATE { NORMAL, OVER, ACTIVE, DISABLED }

    public CONTROL_STATE controlState;

    public void SetControlState(CONTROL_STATE state) { controlState = state; }
}

public class UIListItem : UIButton
{
    public string Text { get; set; }
}

public class UIProgressBar : AutoSpriteControlBase
{
    public float Value { get; set; }
    public string Text { get; set; }
}

public class SpriteText : MonoBehaviour
{
    bool hidden;

    public string Text { get; set; }
    public Color Color { get; set; }
    public void Hide(bool hide) { hidden = hide; }
    public bool IsHidden() { return hidden; }

    public SpriteText() { Text = ""; Color = Color.white; }
}

public class UIScrollList : MonoBehaviour
{
    public List<UIListItem> items = new List<UIListItem>();

    public float ScrollPosition { get; set; }
    public void ClearList(bool destroy) { items.Clear(); }
    public void AddItem(UIListItem item) { items.Add(item); }
    public void ScrollListTo(float position) { ScrollPosition = position; }
}

/// <summary>Places its object at screenPos.</summary>
public class EZScreenPlacement : MonoBehaviour
{
    public Vector3 screenPos;

    public void PositionOnScreen() { transform.localPosition = screenPos; }
}

/// <summary>One per scene, made when first asked for; LockInput blocks input until UnlockInput.</summary>
public class UIManager : MonoBehaviour
{
    public enum POINTER_TYPE { MOUSE, TOUCHPAD, HQ_CURSOR }

    static UIManager s_instance;

    public POINTER_TYPE pointerType;
    public bool blockInput;

    public static UIManager instance
    {
        get
        {
            if (s_instance == null) s_instance = new GameObject("UIManager").AddComponent<UIManager>();
            return s_instance;
        }
    }

    public void LockInput() { blockInput = true; }
    public void UnlockInput() { blockInput = false; }
}
