// Replacement for NGUI: UITweener and the tweens, which move a value over the game clock.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// While enabled, waits `delay` seconds, then moves its factor from 0 to 1 (or 1 to 0 in reverse)
/// over `duration` seconds; at the end it disables itself and runs onFinished.
/// </summary>
public abstract class UITweener : MonoBehaviour
{
    public float delay;
    public float duration = 1f;
    public List<EventDelegate> onFinished = new List<EventDelegate>();

    private float mFactor;
    private float mWait;
    private bool mForward = true;

    public void AddOnFinished(EventDelegate.Callback del)
    {
        EventDelegate.Add(onFinished, del);
    }

    public void PlayForward()
    {
        Play(true);
    }

    public void PlayReverse()
    {
        Play(false);
    }

    public void Play(bool forward)
    {
        mForward = forward;
        if (!enabled)
        {
            mWait = delay;
            enabled = true;
        }
    }

    public void ResetToBeginning()
    {
        mFactor = mForward ? 0f : 1f;
        mWait = delay;
        Sample(mFactor);
    }

    protected abstract void Sample(float factor);

    private void Start()
    {
        mWait = delay;
        Sample(mFactor);
    }

    private void Update()
    {
        float dt = Time.deltaTime;
        if (mWait > 0f)
        {
            mWait -= dt;
            if (mWait > 0f)
            {
                return;
            }
            dt = -mWait;
            mWait = 0f;
        }
        float step = duration > 0f ? dt / duration : 1f;
        mFactor = Mathf.Clamp01(mFactor + (mForward ? step : -step));
        Sample(mFactor);
        if (mForward ? mFactor >= 1f : mFactor <= 0f)
        {
            enabled = false;
            EventDelegate.Execute(onFinished);
        }
    }
}

public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one;
    public Vector3 to = Vector3.one;

    protected override void Sample(float factor)
    {
        transform.localScale = from + (to - from) * factor;
    }
}

public class TweenPosition : UITweener
{
    public Vector3 from;
    public Vector3 to;

    protected override void Sample(float factor)
    {
        transform.localPosition = from + (to - from) * factor;
    }
}

/// <summary>
/// Rotation is kept in `value`: the stand-in transform has none.
/// </summary>
public class TweenRotation : UITweener
{
    public Vector3 from;
    public Vector3 to;
    public Vector3 value;

    protected override void Sample(float factor)
    {
        value = from + (to - from) * factor;
    }
}

/// <summary>
/// Moves the alpha of the UIWidget on the same object, or its own `value` where there is none.
/// </summary>
public class TweenAlpha : UITweener
{
    public float from = 1f;
    public float to = 1f;
    public float value = 1f;

    protected override void Sample(float factor)
    {
        value = from + (to - from) * factor;
        UIWidget widget = GetComponent<UIWidget>();
        if (widget != null)
        {
            widget.alpha = value;
        }
    }
}

/// <summary>
/// Moves the color of the UIWidget on the same object, or its own `value` where there is none.
/// </summary>
public class TweenColor : UITweener
{
    public Color from = Color.white;
    public Color to = Color.white;
    public Color value = Color.white;

    protected override void Sample(float factor)
    {
        value = Color.Lerp(from, to, factor);
        UIWidget widget = GetComponent<UIWidget>();
        if (widget != null)
        {
            widget.color = value;
        }
    }
}
