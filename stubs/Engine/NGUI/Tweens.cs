// Stands in for NGUI's tweens: UITweener and TweenPosition, TweenScale, TweenAlpha.
// An enabled tween advances every Update by Time.deltaTime (after its delay), sets its value, and when it
// reaches the end (style Once) disables itself and runs onFinished.
// A tween added with AddComponent is enabled and plays at once, as in NGUI; a prefab's idle tween is a
// disabled component.
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    public enum Style { Once, Loop, PingPong }

    static UITweener current;

    public Style style = Style.Once;
    public float delay = 0f;
    public float duration = 1f;
    public List<EventDelegate> onFinished = new List<EventDelegate>();

    bool mStarted = false;
    float mStartTime = 0f;
    float mAmountPerDelta = 1000f;
    float mFactor = 0f;

    float amountPerDelta
    {
        get
        {
            if (duration == 0f) return 1000f;
            float a = Mathf.Abs(1f / duration);
            return mAmountPerDelta < 0f ? -a : a;
        }
    }

    protected virtual void Start() { Update(); }

    protected virtual void Update()
    {
        float delta = Time.deltaTime;
        float time = Time.time;
        if (!mStarted)
        {
            mStarted = true;
            mStartTime = time + delay;
        }
        if (time < mStartTime) return;

        mFactor += amountPerDelta * delta;
        if (style == Style.Loop)
        {
            if (mFactor > 1f) mFactor -= Mathf.Floor(mFactor);
        }
        else if (style == Style.PingPong)
        {
            if (mFactor > 1f) { mFactor = 1f - (mFactor - Mathf.Floor(mFactor)); mAmountPerDelta = -mAmountPerDelta; }
            else if (mFactor < 0f) { mFactor = -mFactor; mFactor -= Mathf.Floor(mFactor); mAmountPerDelta = -mAmountPerDelta; }
        }

        if (style == Style.Once && (duration == 0f || mFactor > 1f || mFactor < 0f))
        {
            mFactor = Mathf.Clamp01(mFactor);
            OnUpdate(mFactor);
            enabled = false;
            if (current != this)
            {
                UITweener before = current;
                current = this;
                if (onFinished != null)
                {
                    // Listeners added while finishing run next time, as in NGUI.
                    List<EventDelegate> run = onFinished;
                    onFinished = new List<EventDelegate>();
                    EventDelegate.Execute(run);
                    foreach (EventDelegate ed in run)
                        if (ed != null && !ed.oneShot && !onFinished.Contains(ed)) onFinished.Add(ed);
                }
                current = before;
            }
        }
        else OnUpdate(mFactor);
    }

    /// <summary>Plays from the current point towards the end (true) or the start (false).</summary>
    void Play(bool forward)
    {
        mAmountPerDelta = Mathf.Abs(amountPerDelta);
        if (!forward) mAmountPerDelta = -mAmountPerDelta;
        enabled = true;
        Update();
    }

    public void PlayForward() { Play(true); }

    public void PlayReverse() { Play(false); }

    /// <summary>Back to the start of the current direction (the delay counts again).</summary>
    public void ResetToBeginning()
    {
        mStarted = false;
        mFactor = amountPerDelta < 0f ? 1f : 0f;
        OnUpdate(mFactor);
    }

    /// <summary>Applies the value at factor 0..1.</summary>
    protected abstract void OnUpdate(float factor);
}

public class TweenPosition : UITweener
{
    public Vector3 from;
    public Vector3 to;

    protected override void OnUpdate(float f)
    {
        transform.localPosition = from * (1f - f) + to * f;
    }
}

public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one;
    public Vector3 to = Vector3.one;

    protected override void OnUpdate(float f)
    {
        transform.localScale = from * (1f - f) + to * f;
    }
}

/// <summary>Fades the widget or panel on the same object (its alpha).</summary>
public class TweenAlpha : UITweener
{
    public float from = 1f;
    public float to = 1f;

    protected override void OnUpdate(float f)
    {
        UIRect rect = GetComponent<UIRect>();
        if (rect != null) rect.alpha = Mathf.Lerp(from, to, f);
    }
}
