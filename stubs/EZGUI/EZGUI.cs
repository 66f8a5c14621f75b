// Stand-in for the EZ GUI / Sprite Manager 2 asset: sprites keep their frame, animation and colour,
// texts measure themselves, controls invoke their method when pressed, and scroll lists place their
// items by their scroll position. Nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

public class SpriteRoot : MonoBehaviour
{
    public float width = 1f;
    public float height = 1f;
    public Color color = Color.white;
    public int curFrame;
    public string curAnim = "";
    public float animEnd = -1f;
    /// <summary>Placeholder animations play for this long.</summary>
    public const float AnimSeconds = 0.5f;

    public Color Color { get { return color; } set { SetColor(value); } }
    public virtual void SetColor(Color c) { color = c; }
    public void PlayAnim(int index) { PlayAnim(index.ToString()); }
    public void PlayAnim(string name) { curAnim = name; animEnd = Time.time + AnimSeconds; }
    public bool IsAnimating() { return animEnd > Time.time; }
    public void SetCurFrame(int index) { curFrame = index; }
    public int GetCurFrame() { return curFrame; }
    public void RevertToStatic() { curAnim = ""; animEnd = -1f; curFrame = 0; }
    public void CopyAll(SpriteRoot s)
    {
        width = s.width; height = s.height; color = s.color; curFrame = s.curFrame;
    }
}
public class SpriteBase : SpriteRoot { }
public class AutoSpriteBase : SpriteBase { }
public class PackedSprite : AutoSpriteBase { }
public class SuperSprite : AutoSpriteBase { }

public struct POINTER_INFO
{
    public enum POINTER_TYPE { MOUSE, TOUCHPAD, MOUSE_TOUCHPAD, RAY, UP1 }
    public enum INPUT_EVENT { NO_CHANGE, PRESS, RELEASE, TAP, MOVE, DRAG, RELEASE_OFF }
    public POINTER_TYPE type;
    public INPUT_EVENT evt;
}

/// <summary>Base of the controls. A press (the controller's PRESS, or the host's click) acts on it.</summary>
public class AutoSpriteControlBase : AutoSpriteBase
{
    public MonoBehaviour scriptWithMethodToInvoke;
    /// <summary>Where set, player 2's presses invoke the method on this script instead.</summary>
    public MonoBehaviour scriptWithMethodToInvoke2;
    public string methodToInvoke = "";
    /// <summary>The control's label, shown or not.</summary>
    public string Text
    {
        get { SpriteText t = Label; return t != null ? t.Text : ""; }
        set { SpriteText t = Label; if (t != null) t.Text = value; }
    }
    SpriteText Label { get { SpriteText[] t = GetComponentsInChildren<SpriteText>(true); return t.Length > 0 ? t[0] : null; } }

    public virtual void OnInput(ref POINTER_INFO ptr)
    {
        if (ptr.evt == POINTER_INFO.INPUT_EVENT.PRESS) Pressed();
    }
    public void OnInput(ref POINTER_INFO ptr, int player)
    {
        if (player == 2 && scriptWithMethodToInvoke2 != null && ptr.evt == POINTER_INFO.INPUT_EVENT.PRESS) Pressed(scriptWithMethodToInvoke2);
        else OnInput(ref ptr);
    }

    protected virtual void Pressed() { Pressed(scriptWithMethodToInvoke); }

    void Pressed(MonoBehaviour script)
    {
        if (script != null && methodToInvoke != "") script.Invoke(methodToInvoke, 0f);
    }
}

public class UIButton : AutoSpriteControlBase
{
    public enum CONTROL_STATE { NORMAL, HIGHLIGHTED, ACTIVE, DISABLED }
    public CONTROL_STATE controlState;
    public void SetControlState(CONTROL_STATE s) { controlState = s; }
}
public class UIScrollKnob : UIButton { }

public class UIRadioBtn : AutoSpriteControlBase
{
    public bool value;
    /// <summary>Setting it on clears the other radio buttons beside it.</summary>
    public bool Value
    {
        get { return value; }
        set
        {
            this.value = value;
            if (value && transform.parent != null)
                foreach (UIRadioBtn other in transform.parent.GetComponentsInChildren<UIRadioBtn>(true))
                    if (other != this && other.transform.parent == transform.parent) other.value = false;
        }
    }
    protected override void Pressed() { Value = true; base.Pressed(); }
}

public class UIStateToggleBtn : AutoSpriteControlBase
{
    public int stateCount = 2;
    public int StateNum;
    public void SetToggleState(int s) { StateNum = s; }
    protected override void Pressed() { StateNum = (StateNum + 1) % Mathf.Max(1, stateCount); base.Pressed(); }
}

public class UISlider : AutoSpriteControlBase
{
    public float value;
    public float Value { get { return value; } set { this.value = Mathf.Clamp01(value); } }
}

public class UITextField : AutoSpriteControlBase { }

public class UIManager : MonoBehaviour
{
    public static UIManager instance;
    public GameObject FocusObject;
    void Awake() { instance = this; }
}

public class SpriteText : MonoBehaviour
{
    public enum Anchor_Pos { Upper_Left, Upper_Center, Upper_Right, Middle_Left, Middle_Center, Middle_Right, Lower_Left, Lower_Center, Lower_Right }
    public string text = "";
    public Color color = Color.white;
    public float characterSize = 1f;
    public float maxWidth;
    public Anchor_Pos anchor;
    /// <summary>A character is half as wide as it is tall.</summary>
    public const float CharacterAspect = 0.5f;

    public string Text { get { return text; } set { text = value ?? ""; } }
    public Color Color { get { return color; } set { color = value; } }
    public Anchor_Pos Anchor { get { return anchor; } set { anchor = value; } }
    public void SetCharacterSize(float size) { characterSize = size; }
    public float GetWidth(string s) { return s.Length * characterSize * CharacterAspect; }

    /// <summary>The lines the text takes once its words are wrapped at maxWidth (no wrapping when it is 0).</summary>
    public int GetDisplayLineCount()
    {
        int lines = 0;
        foreach (string paragraph in text.Split('\n'))
        {
            lines++;
            if (maxWidth <= 0) continue;
            string line = "";
            foreach (string word in paragraph.Split(' '))
            {
                string candidate = line == "" ? word : line + " " + word;
                if (line != "" && GetWidth(candidate) > maxWidth) { lines++; line = word; }
                else line = candidate;
            }
        }
        return lines;
    }
}

public interface IUIListObject
{
    GameObject gameObject { get; }
}

public class UIListItemContainer : MonoBehaviour, IUIListObject
{
    public string Text
    {
        get { SpriteText t = GetComponentInChildren<SpriteText>(); return t != null ? t.Text : ""; }
        set { SpriteText t = GetComponentInChildren<SpriteText>(); if (t != null) t.Text = value; }
    }
}

/// <summary>
/// A vertical list seen through a window of viewableArea's size, centred on the list: its items stand
/// one under another, each as tall as its text, and ScrollPosition (0 the top of the list in view, 1
/// its bottom; past either end is allowed) moves them. Items wholly outside the window are hidden.
/// </summary>
public class UIScrollList : MonoBehaviour
{
    public List<IUIListObject> items = new List<IUIListObject>();
    public Vector2 viewableArea;
    public float scrollPosition;
    public float ScrollPosition { get { return scrollPosition; } set { scrollPosition = value; PositionItems(); } }

    void PositionItems()
    {
        List<float> heights = items.ConvertAll<float>(Height);
        float length = 0f;
        foreach (float height in heights) length += height;
        float top = viewableArea.y / 2f + scrollPosition * Mathf.Max(0f, length - viewableArea.y);
        for (int i = 0; i < items.Count; i++)
        {
            items[i].gameObject.transform.localPosition = new Vector3(0f, top - heights[i] / 2f, 0f);
            items[i].gameObject.SetActive(top > -viewableArea.y / 2f && top - heights[i] < viewableArea.y / 2f);
            top -= heights[i];
        }
    }

    static float Height(IUIListObject item)
    {
        SpriteText[] texts = item.gameObject.GetComponentsInChildren<SpriteText>(true);
        return texts.Length == 0 ? 0f : texts[0].GetDisplayLineCount() * texts[0].characterSize;
    }

    /// <summary>The item nearest the scroll position.</summary>
    public IUIListObject SnappedItem
    {
        get { return items.Count == 0 ? null : items[Mathf.Clamp(Mathf.RoundToInt(scrollPosition * (items.Count - 1)), 0, items.Count - 1)]; }
    }

    public void AddItem(GameObject item)
    {
        IUIListObject entry = item.GetComponent<IUIListObject>();
        if (entry == null) entry = item.AddComponent<UIListItemContainer>();
        item.transform.parent = transform;
        items.Add(entry);
        PositionItems();
    }
    public void RemoveItem(int index, bool destroy)
    {
        if (index < 0 || index >= items.Count) return;
        GameObject item = items[index].gameObject;
        items.RemoveAt(index);
        if (destroy) Destroy(item);
    }
    public void ScrollToItem(int index, float scrollTime)
    {
        if (items.Count > 1) ScrollPosition = (float)index / (items.Count - 1);
    }
}
