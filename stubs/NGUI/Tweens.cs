// Stand-in for NGUI's tweens (UITweener, TweenPosition, TweenAlpha): a factor from 0 to 1 advanced by scaled time.
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    public float duration = 1f;
    public List<EventDelegate> onFinished = new List<EventDelegate>();
    public GameObject eventReceiver;
    public string callWhenFinished;
    protected float factor;
    private bool forward = true;

    public void PlayForward()
    {
        Play(true);
    }

    public void PlayReverse()
    {
        Play(false);
    }

    private void Play(bool toEnd)
    {
        forward = toEnd;
        enabled = true;
    }

    /// <summary>
    /// Always rewinds to factor 0; NGUI's tweener rewinds to 1 when it plays in reverse.
    /// </summary>
    public void ResetToBeginning()
    {
        factor = 0f;
        Apply(0f);
    }

    void Update()
    {
        // Uses scaled Time.deltaTime and a linear factor; NGUI's tweener by default ignores the
        // time scale and shapes the factor with an animation curve.
        float step = duration > 0f ? Time.deltaTime / duration : 1f;
        factor = Math.Clamp(factor + (forward ? step : -step), 0f, 1f);
        Apply(factor);
        if (factor == (forward ? 1f : 0f))
        {
            enabled = false;
            EventDelegate.Execute(onFinished);
            if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished))
            {
                eventReceiver.SendMessage(callWhenFinished);
            }
        }
    }

    protected abstract void Apply(float at);
}

public class TweenPosition : UITweener
{
    public Vector3 from;
    public Vector3 to;

    protected override void Apply(float at)
    {
        transform.localPosition = from + (to - from) * at;
    }
}

public class TweenAlpha : UITweener
{
    public float from = 1f;
    public float to = 1f;
    public float value = 1f;

    protected override void Apply(float at)
    {
        value = from + (to - from) * at;
        UIPanel panel = GetComponent<UIPanel>();
        if (panel != null)
        {
            panel.alpha = value;
        }
    }

    public static TweenAlpha Begin(GameObject go, float duration, float alpha)
    {
        TweenAlpha tween = go.GetComponent<TweenAlpha>();
        if (tween == null)
        {
            tween = go.AddComponent<TweenAlpha>();
        }
        UIPanel panel = go.GetComponent<UIPanel>();
        tween.from = panel != null ? panel.alpha : tween.value;
        tween.to = alpha;
        tween.duration = duration;
        tween.factor = 0f;
        tween.PlayForward();
        return tween;
    }
}
