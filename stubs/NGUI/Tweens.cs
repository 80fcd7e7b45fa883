// Replacement for NGUI's tweens: a tween moves its value from `from` to `to` over `duration` seconds (after
// `delay`) of game time, or of unscaled time with `ignoreTimeScale`, in Update, eased by `method` then shaped by
// `animationCurve`; PlayForward and Play start it, ResetToBeginning rewinds it, and when it ends it disables itself
// and runs onFinished. TweenScale, TweenPosition, TweenAlpha (a widget's or panel's alpha) and TweenColor (a
// widget's colour) are the tweens.
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    public enum Method
    {
        Linear,
        EaseIn,
        EaseOut,
        EaseInOut,
        BounceIn,
        BounceOut,
    }

    public enum Style
    {
        Once,
        Loop,
        PingPong,
    }

    public Method method = Method.Linear;
    public Style style = Style.Once;
    public float duration = 1f;
    public float delay = 0f;
    public List<EventDelegate> onFinished = new List<EventDelegate>();

    /// <summary>True: the tween runs on unscaled time (Time.unscaledDeltaTime), not on game time.</summary>
    public bool ignoreTimeScale = false;

    /// <summary>Shapes the eased factor (its value at the factor is used); the default is a straight line from
    /// (0, 0) to (1, 1), which leaves it as it is. Null: not shaped.</summary>
    public AnimationCurve animationCurve = new AnimationCurve(new Keyframe(0f, 0f, 0f, 1f), new Keyframe(1f, 1f, 1f, 0f));

    /// <summary>A tag telling the game's tweens on one object apart (the game's copy of NGUI carries it).</summary>
    public string tweenTagId = string.Empty;

    /// <summary>A number the game's scripts group their tweens by, to play a group together.</summary>
    public int tweenGroup = 0;

    float _factor;
    float _delayLeft;
    float _direction = 1f;

    public void PlayForward() { Play(true); }

    public void Play(bool forward)
    {
        _direction = forward ? 1f : -1f;
        _delayLeft = delay;
        enabled = true;
    }

    public void ResetToBeginning()
    {
        _factor = _direction > 0f ? 0f : 1f;
        Sample(_factor, false);
    }

    protected virtual void Update()
    {
        float delta = ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
        if (_delayLeft > 0f)
        {
            _delayLeft -= delta;
            return;
        }
        _factor += (duration > 0f ? delta / duration : 1f) * _direction;
        bool finished = false;
        if (style == Style.Loop)
        {
            if (_factor > 1f) _factor -= (float)Math.Floor(_factor);
        }
        else if (style == Style.PingPong)
        {
            if (_factor > 1f) { _factor = 2f - _factor; _direction = -1f; }
            else if (_factor < 0f) { _factor = -_factor; _direction = 1f; }
        }
        else if (_factor >= 1f || _factor <= 0f)
        {
            _factor = Mathf.Clamp01(_factor);
            finished = true;
        }
        Sample(_factor, finished);
        if (finished)
        {
            enabled = false;
            EventDelegate.Execute(onFinished);
        }
    }

    void Sample(float factor, bool isFinished)
    {
        float eased = Ease(factor);
        OnUpdate(animationCurve != null ? animationCurve.Evaluate(eased) : eased, isFinished);
    }

    float Ease(float f)
    {
        switch (method)
        {
            case Method.EaseIn: return 1f - (float)Math.Sin(0.5f * Math.PI * (1f - f));
            case Method.EaseOut: return (float)Math.Sin(0.5f * Math.PI * f);
            case Method.EaseInOut: return f - (float)Math.Sin(2f * Math.PI * f) / (2f * (float)Math.PI);
            case Method.BounceIn: return Bounce(f);
            case Method.BounceOut: return 1f - Bounce(1f - f);
            default: return f;
        }
    }

    static float Bounce(float f)
    {
        if (f < 0.363636f) return 7.5625f * f * f;
        if (f < 0.727272f) { f -= 0.545454f; return 7.5625f * f * f + 0.75f; }
        if (f < 0.909090f) { f -= 0.818181f; return 7.5625f * f * f + 0.9375f; }
        f -= 0.9545454f;
        return 7.5625f * f * f + 0.984375f;
    }

    /// <summary>Applies the eased factor to the tweened value.</summary>
    protected abstract void OnUpdate(float factor, bool isFinished);

    /// <summary>Adds (or reuses) a tween of the type on the object and plays it forward from the start.</summary>
    public static T Begin<T>(GameObject go, float duration) where T : UITweener
    {
        T tween = go.GetComponent<T>() ?? go.AddComponent<T>();
        tween.duration = duration;
        tween._factor = 0f;
        tween._direction = 1f;
        tween._delayLeft = tween.delay;
        tween.enabled = true;
        return tween;
    }
}

public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one;
    public Vector3 to = Vector3.one;

    protected override void OnUpdate(float factor, bool isFinished)
    {
        transform.localScale = from * (1f - factor) + to * factor;
    }

    public static TweenScale Begin(GameObject go, float duration, Vector3 scale)
    {
        TweenScale tween = Begin<TweenScale>(go, duration);
        tween.from = go.transform.localScale;
        tween.to = scale;
        return tween;
    }
}

public class TweenPosition : UITweener
{
    public Vector3 from;
    public Vector3 to;

    /// <summary>The tweened position (the object's local position).</summary>
    public Vector3 value { get { return transform.localPosition; } set { transform.localPosition = value; } }

    protected override void OnUpdate(float factor, bool isFinished)
    {
        transform.localPosition = from * (1f - factor) + to * factor;
    }

    public static TweenPosition Begin(GameObject go, float duration, Vector3 pos)
    {
        TweenPosition tween = Begin<TweenPosition>(go, duration);
        tween.from = go.transform.localPosition;
        tween.to = pos;
        return tween;
    }
}

public class TweenRotation : UITweener
{
    public Vector3 from;
    public Vector3 to;

    protected override void OnUpdate(float factor, bool isFinished)
    {
        transform.localEulerAngles = from * (1f - factor) + to * factor;
    }
}

/// <summary>Moves the alpha of the widget (or else the panel) on the same object.</summary>
public class TweenAlpha : UITweener
{
    public float from = 1f;
    public float to = 1f;

    protected override void OnUpdate(float factor, bool isFinished)
    {
        float alpha = from * (1f - factor) + to * factor;
        UIWidget widget = GetComponent<UIWidget>();
        if (widget != null) { widget.alpha = alpha; return; }
        UIPanel panel = GetComponent<UIPanel>();
        if (panel != null) panel.alpha = alpha;
    }

    public static TweenAlpha Begin(GameObject go, float duration, float alpha)
    {
        TweenAlpha tween = Begin<TweenAlpha>(go, duration);
        UIWidget widget = go.GetComponent<UIWidget>();
        UIPanel panel = go.GetComponent<UIPanel>();
        tween.from = widget != null ? widget.alpha : panel != null ? panel.alpha : 1f;
        tween.to = alpha;
        return tween;
    }
}

/// <summary>Moves the colour of the widget on the same object.</summary>
public class TweenColor : UITweener
{
    public Color from = Color.white;
    public Color to = Color.white;

    protected override void OnUpdate(float factor, bool isFinished)
    {
        UIWidget widget = GetComponent<UIWidget>();
        if (widget != null) widget.color = new Color(from.r + (to.r - from.r) * factor, from.g + (to.g - from.g) * factor, from.b + (to.b - from.b) * factor, from.a + (to.a - from.a) * factor);
    }

    public static TweenColor Begin(GameObject go, float duration, Color color)
    {
        TweenColor tween = Begin<TweenColor>(go, duration);
        UIWidget widget = go.GetComponent<UIWidget>();
        tween.from = widget != null ? widget.color : Color.white;
        tween.to = color;
        return tween;
    }
}
