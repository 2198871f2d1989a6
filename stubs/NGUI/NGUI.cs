// Stand-in for the NGUI user-interface plug-in (not shipped here): the widgets, buttons, grid,
// scroll view, tweens and helpers that the game's scripts call, written from those callers. They
// draw nothing; they keep the state that the game sets. Like NGUI's own scripts, their state is
// in public fields.
using System.Reflection;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public float alpha = 1;
    public Color color = Color.white;
    public int width = 100;
}

public class UILabel : UIWidget
{
    public string text = "";
}

public class UISprite : UIWidget
{
    public string spriteName = "";
}

/// <summary>A tap (OnClick) calls the handler set in the prefab, target's method, while enabled.</summary>
public class UIButton : MonoBehaviour
{
    public bool isEnabled = true;
    public MonoBehaviour target;
    public string method;

    void OnClick()
    {
        if (!isEnabled || target == null || string.IsNullOrEmpty(method)) return;
        target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Invoke(target, null);
    }
}

/// <summary>Lays its children out in a row, one cell apart, in their order.</summary>
public class UIGrid : MonoBehaviour
{
    public float cellWidth = 200;

    public void Reposition()
    {
        for (int i = 0; i < transform.childCount; i++)
            transform.GetChild(i).localPosition = new Vector3(i * cellWidth, 0, 0);
    }
}

public class UIScrollView : MonoBehaviour
{
    public delegate void OnDragNotification();
    public OnDragNotification onDragStarted;

    public void ResetPosition() { transform.localPosition = Vector3.zero; }
}

/// <summary>Moves its value from 'from' to 'to' over duration once played, then stops.</summary>
public abstract class UITweener : MonoBehaviour
{
    public float duration = 1;
    float factor;
    bool playing;

    public void ResetToBeginning()
    {
        factor = 0;
        Apply(0);
    }

    public void PlayForward()
    {
        playing = true;
        enabled = true;
    }

    void Update()
    {
        if (!playing) return;
        factor = duration > 0 ? factor + Time.deltaTime / duration : 1;
        Apply(Mathf.Clamp01(factor));
        if (factor >= 1) playing = false;
    }

    protected abstract void Apply(float t);
}

public class TweenPosition : UITweener
{
    public Vector3 from, to;
    protected override void Apply(float t) { transform.localPosition = Vector3.Lerp(from, to, t); }
}

public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one, to = Vector3.one;
    protected override void Apply(float t) { transform.localScale = Vector3.Lerp(from, to, t); }
}

public class TweenAlpha : UITweener
{
    public float from = 1, to = 1;
    protected override void Apply(float t) { GetComponent<UIWidget>().alpha = Mathf.Lerp(from, to, t); }
}

public static class NGUITools
{
    public static float soundVolume = 1;

    /// <summary>The children leave at once and are destroyed at the end of the frame.</summary>
    public static void DestroyChildren(Transform t)
    {
        foreach (Transform child in t)
        {
            child.parent = null;
            Object.Destroy(child.gameObject);
        }
    }
}
