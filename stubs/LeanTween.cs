// Working replacement for the LeanTween tween library, which ships inside the game: value tweens only.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// LeanTween defines many more ease types, but this stub has only these two, and any value but
/// easeOutCirc eases linearly.
/// </summary>
public enum LeanTweenType
{
    linear,
    easeOutCirc
}

public class LTDescr
{
    internal GameObject gameObject;
    internal float from, to, time, elapsed;
    LeanTweenType ease;
    Action<float> onUpdate;

    public LTDescr setEase(LeanTweenType ease)
    {
        this.ease = ease;
        return this;
    }

    public LTDescr setOnUpdate(Action<float> onUpdate)
    {
        this.onUpdate = onUpdate;
        return this;
    }

    // False once the tween has ended.
    internal bool advance(float seconds)
    {
        float t = Math.Min(1, (elapsed += seconds) / time);
        float eased = ease == LeanTweenType.easeOutCirc ? (float)Math.Sqrt(1 - (t - 1) * (t - 1)) : t;
        onUpdate?.Invoke(t < 1 ? from + (to - from) * eased : to);
        return t < 1;
    }
}

public static class LeanTween
{
    static List<LTDescr> tweens = new List<LTDescr>();

    public static LTDescr value(GameObject gameObject, float from, float to, float time)
    {
        var tween = new LTDescr { gameObject = gameObject, from = from, to = to, time = time };
        tweens.Add(tween);
        return tween;
    }

    public static void cancel(GameObject gameObject) => tweens.RemoveAll(tween => tween.gameObject == gameObject);

    internal static void update(float seconds) => tweens = tweens.FindAll(tween => tween.advance(seconds));
}
