// Stand-in for NGUI's tweens (UITweener, TweenScale, TweenColor, TweenAlpha): each frame a running tween moves its value from `from` to `to` and, when done, calls callWhenFinished on its eventReceiver.
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    public enum Style
    {
        Once,
        Loop,
        PingPong,
    }

    // When true, tweens run on real time and keep running while the game's time is paused.
    public static bool sIgnoreTimeScale;

    // When true, every running tween jumps straight to its end.
    public static bool m_bAllPass;

    public Style style = Style.Once;
    public float duration = 1f;
    public float delay;
    public GameObject eventReceiver;
    public string callWhenFinished;

    float mFactor;
    bool mForward = true;
    bool mStarted;
    float mDelayLeft;

    void Update()
    {
        float delta = sIgnoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;

        if (!mStarted)
        {
            mStarted = true;
            mDelayLeft = delay;
        }
        if (mDelayLeft > 0f)
        {
            mDelayLeft -= delta;
            if (mDelayLeft > 0f)
                return;
            delta = -mDelayLeft;
        }

        if (m_bAllPass || duration <= 0f)
            mFactor = mForward ? 1f : 0f;
        else
            mFactor += (mForward ? delta : -delta) / duration;

        bool finished = false;
        if (style == Style.Loop)
        {
            if (mFactor > 1f || mFactor < 0f)
                mFactor -= Mathf.Floor(mFactor);
        }
        else if (style == Style.PingPong)
        {
            if (mFactor > 1f)
            {
                mFactor = 2f - mFactor;
                mForward = false;
            }
            else if (mFactor < 0f)
            {
                mFactor = -mFactor;
                mForward = true;
            }
        }
        else if (mFactor >= 1f || mFactor <= 0f)
        {
            mFactor = Mathf.Clamp01(mFactor);
            finished = true;
        }

        OnUpdate(mFactor);

        if (finished)
        {
            enabled = false;
            if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished))
                eventReceiver.SendMessage(callWhenFinished, this, SendMessageOptions.DontRequireReceiver);
        }
    }

    // Runs the tween towards `to` (forward) or back towards `from`.
    public void Play(bool forward)
    {
        mForward = forward;
        enabled = true;
    }

    // Rewinds the tween to the start of its current direction, so it runs again in full with its
    // delay; with sample the start value is applied at once.
    public void Reset(bool sample)
    {
        mStarted = false;
        mFactor = mForward ? 0f : 1f;
        if (sample)
            OnUpdate(mFactor);
    }

    // Applies the value at factor (0 = from, 1 = to).
    protected abstract void OnUpdate(float factor);
}

public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one;
    public Vector3 to = Vector3.one;

    protected override void OnUpdate(float factor)
    {
        transform.localScale = Vector3.Lerp(from, to, factor);
    }
}

public class TweenColor : UITweener
{
    public Color from = Color.white;
    public Color to = Color.white;

    protected override void OnUpdate(float factor)
    {
        UIWidget widget = NGUITools.FindExisting<UIWidget>(gameObject);
        if (widget != null)
            widget.color = Color.Lerp(from, to, factor);
    }
}

public class TweenAlpha : UITweener
{
    public float from = 1f;
    public float to = 1f;

    protected override void OnUpdate(float factor)
    {
        UIWidget widget = NGUITools.FindExisting<UIWidget>(gameObject);
        if (widget != null)
        {
            Color c = widget.color;
            c.a = Mathf.Lerp(from, to, factor);
            widget.color = c;
        }
    }
}
