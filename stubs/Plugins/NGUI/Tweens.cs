// Stand-in for NGUI's tweens: UITweener moves a factor from 0 to 1 over `duration` seconds of frame
// time (unscaled, as NGUI's tweens ignore timeScale by default) while the component is enabled,
// linearly, once (then it disables itself), in a loop or back and forth. TweenPosition sets the
// local position, TweenScale the local scale, TweenColor the colour of its widget (else its
// renderer's material, else its light).
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    public enum Style { Once, Loop, PingPong }

    public Style style = Style.Once;

    public float duration = 1f;

    float mFactor;
    float mAmountPerDelta = 1f;
    bool mStarted;
    float mLast;

    float amountPerDelta
    {
        get
        {
            float magnitude = duration > 0f ? 1f / duration : 1000f;
            return mAmountPerDelta < 0f ? -magnitude : magnitude;
        }
    }

    /// <summary>Back to the start (the 'from' value is applied at once); plays again when enabled.</summary>
    public void ResetToBeginning()
    {
        mStarted = false;
        mFactor = amountPerDelta < 0f ? 1f : 0f;
        Sample(mFactor);
    }

    void Update()
    {
        float now = Time.realtimeSinceStartup;
        if (!mStarted)
        {
            mStarted = true;
            mLast = now;
        }
        float delta = now - mLast;
        mLast = now;
        mFactor += amountPerDelta * delta;
        if (style == Style.Loop)
        {
            if (mFactor > 1f) mFactor -= (float)System.Math.Floor(mFactor);
        }
        else if (style == Style.PingPong)
        {
            if (mFactor > 1f)
            {
                mFactor = 1f - (mFactor - (float)System.Math.Floor(mFactor));
                mAmountPerDelta = -mAmountPerDelta;
            }
            else if (mFactor < 0f)
            {
                mFactor = -mFactor;
                mFactor -= (float)System.Math.Floor(mFactor);
                mAmountPerDelta = -mAmountPerDelta;
            }
        }
        if (style == Style.Once && (duration == 0f || mFactor > 1f || mFactor < 0f))
        {
            mFactor = Mathf.Clamp01(mFactor);
            Sample(mFactor);
            enabled = false;
            return;
        }
        Sample(mFactor);
    }

    /// <summary>Applies the value at the factor (0 = from, 1 = to).</summary>
    protected abstract void Sample(float factor);
}

public class TweenPosition : UITweener
{
    public Vector3 from;
    public Vector3 to;

    protected override void Sample(float factor)
    {
        transform.localPosition = from * (1f - factor) + to * factor;
    }
}

public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one;
    public Vector3 to = Vector3.one;

    protected override void Sample(float factor)
    {
        transform.localScale = from * (1f - factor) + to * factor;
    }
}

public class TweenColor : UITweener
{
    public Color from = Color.white;
    public Color to = Color.white;

    protected override void Sample(float factor)
    {
        Color c = new Color(from.r + (to.r - from.r) * factor, from.g + (to.g - from.g) * factor,
            from.b + (to.b - from.b) * factor, from.a + (to.a - from.a) * factor);
        UIWidget widget = GetComponent<UIWidget>();
        if (widget != null)
        {
            widget.color = c;
            return;
        }
        Renderer ren = GetComponent<Renderer>();
        if (ren != null)
        {
            ren.material.color = c;
            return;
        }
        Light light = GetComponent<Light>();
        if (light != null) light.color = c;
    }
}
