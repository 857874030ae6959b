// Stand-in for the NGUI widget kit's tweens: UITweener and TweenAlpha, TweenPosition,
// TweenRotation, TweenScale. An enabled tween moves its value from `from` to `to` over
// `duration` seconds of frames (after `delay`), then disables itself and runs onFinished.
using System.Collections.Generic;
using UnityEngine;

/// <summary>Base of the tweens: timing, direction and the finished delegates.</summary>
public abstract class UITweener : MonoBehaviour
{
    public float delay;
    public float duration = 1f;
    public List<EventDelegate> onFinished = new List<EventDelegate>();

    float mFactor;
    float mDirection = 1f;
    float mWait;
    bool mStarted;

    void Update()
    {
        if (!mStarted) { mStarted = true; mWait = delay; }
        if (mWait > 0f) { mWait -= Time.deltaTime; return; }
        mFactor += duration > 0f ? mDirection * Time.deltaTime / duration : mDirection;
        if (mDirection > 0f ? mFactor < 1f : mFactor > 0f) { Sample(mFactor, false); return; }
        mFactor = Mathf.Clamp01(mFactor);
        Sample(mFactor, true);
        enabled = false;
        EventDelegate.Execute(onFinished);
    }

    /// <summary>Plays towards `to` (forward) or back towards `from`.</summary>
    public void Play(bool forward)
    {
        mDirection = forward ? 1f : -1f;
        enabled = true;
    }

    public void PlayForward() { Play(true); }
    public void PlayReverse() { Play(false); }

    /// <summary>Rewinds to the start of the current direction and shows that value.</summary>
    public void ResetToBeginning()
    {
        mStarted = false;
        mFactor = mDirection < 0f ? 1f : 0f;
        Sample(mFactor, false);
    }

    /// <summary>Shows the value at the factor (0 = from, 1 = to).</summary>
    public void Sample(float factor, bool isFinished) { OnUpdate(Mathf.Clamp01(factor), isFinished); }

    protected abstract void OnUpdate(float factor, bool isFinished);

    public void SetOnFinished(EventDelegate.Callback del) { EventDelegate.Set(onFinished, del); }
    public void SetOnFinished(EventDelegate del) { onFinished.Clear(); onFinished.Add(del); }
    public void AddOnFinished(EventDelegate.Callback del) { EventDelegate.Add(onFinished, del); }
}

/// <summary>Fades the object's widget.</summary>
public class TweenAlpha : UITweener
{
    public float from = 1f;
    public float to = 1f;

    protected override void OnUpdate(float factor, bool isFinished)
    {
        UIWidget w = GetComponent<UIWidget>();
        if (w != null) w.alpha = Mathf.Lerp(from, to, factor);
    }
}

/// <summary>Moves the object (local position).</summary>
public class TweenPosition : UITweener
{
    public Vector3 from;
    public Vector3 to;

    protected override void OnUpdate(float factor, bool isFinished)
    {
        transform.localPosition = Vector3.Lerp(from, to, factor);
    }
}

/// <summary>Turns the object (local Euler angles).</summary>
public class TweenRotation : UITweener
{
    public Vector3 from;
    public Vector3 to;

    protected override void OnUpdate(float factor, bool isFinished)
    {
        transform.localRotation = Quaternion.Euler(Vector3.Lerp(from, to, factor));
    }
}

/// <summary>Scales the object (local scale).</summary>
public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one;
    public Vector3 to = Vector3.one;

    protected override void OnUpdate(float factor, bool isFinished)
    {
        transform.localScale = Vector3.Lerp(from, to, factor);
    }
}
