/*
 * Maps t from 0 to 1 onto a value between start and end along a named easing shape. Each public
 * ease method combines one private ease-in shape with Out or InOut and feeds the result to Linear.
 * GetCurve turns a CurveType into one of these methods through reflection. Animate then drives a
 * caller's step callback with the curve, one frame at a time.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Easing curves f(start, end, t), with t running from 0 to 1, and a coroutine that plays one in
/// real time, so fades and menus keep moving while the game is paused.
/// </summary>
public static class Curves
{
    /// <summary>
    /// Member names must match the public method names exactly, because GetCurve finds the method
    /// by the enum's string. If a method is renamed without its member, GetMethod returns null and
    /// CreateDelegate throws.
    /// </summary>
    public enum CurveType
    {
        Linear,
        Spring,
        Clerp,
        EaseInQuad, EaseOutQuad, EaseInOutQuad,
        EaseInCubic, EaseOutCubic, EaseInOutCubic,
        EaseInQuart, EaseOutQuart, EaseInOutQuart,
        EaseInQuint, EaseOutQuint, EaseInOutQuint,
        EaseInSine, EaseOutSine, EaseInOutSine,
        EaseInExpo, EaseOutExpo, EaseInOutExpo,
        EaseInCirc, EaseOutCirc, EaseInOutCirc,
        EaseInBack, EaseOutBack, EaseInOutBack,
        EaseInElastic, EaseOutElastic, EaseInOutElastic,
        EaseInBounce, EaseOutBounce, EaseInOutBounce
    }

    /// <summary>
    /// Each curve type names the method of the same name.
    /// </summary>
    public static Func<float, float, float, float> GetCurve(CurveType type)
    {
        // GetMethod runs on every call, so a caller that animates often can keep the returned
        // delegate instead of asking again.
        return (Func<float, float, float, float>) Delegate.CreateDelegate(
            typeof(Func<float, float, float, float>), typeof(Curves).GetMethod(type.ToString()));
    }

    /// <summary>
    /// Waits delay seconds, then calls step each frame with curve(0, 1, elapsed / duration) and
    /// finally with 1.
    /// </summary>
    public static IEnumerator Animate(float delay, float duration, Func<float, float, float, float> curve, Action<float> step)
    {
        // A zero or negative delay skips the wait, so the first step runs in the frame the
        // coroutine starts.
        if (delay > 0f)
        {
            yield return new WaitForSecondsRealtime(delay);
        }
        // A duration of zero or less never enters the loop, which avoids dividing by zero. In that
        // case only step(1) is called.
        for (var elapsed = 0f; elapsed < duration; elapsed += Time.unscaledDeltaTime)
        {
            // Inside the loop t stays below 1. For example, a duration of 0.5 with 0.25 elapsed
            // passes t = 0.5 to the curve.
            step(curve(0f, 1f, elapsed / duration));
            yield return null;
        }
        // The last loop frame can stop short of 1, so this call makes sure the end value is always
        // reached exactly.
        step(1f);
    }

    /// <summary>
    /// Linear does not clamp t, so values outside 0..1 extrapolate. Back and Elastic depend on this
    /// to overshoot.
    /// </summary>
    public static float Linear(float start, float end, float t) { return start + (end - start) * t; }

    /// <summary>
    /// Overshoots the end and settles back on it with a few shrinking wobbles.
    /// </summary>
    public static float Spring(float start, float end, float t)
    {
        t = Mathf.Clamp01(t);
        // The endpoints come out exact. At t = 0 the sine term is 0, and at t = 1 the (1 - t)
        // factors vanish, which leaves 1.
        t = (Mathf.Sin(t * Mathf.PI * (0.2f + 2.5f * t * t * t)) * Mathf.Pow(1f - t, 2.2f) + t) * (1f + 1.2f * (1f - t));
        return Linear(start, end, t);
    }

    /// <summary>
    /// Lerps angles in degrees the short way round, for example 350 to 10 through 0.
    /// </summary>
    public static float Clerp(float start, float end, float t)
    {
        var diff = end - start;
        // Folds diff into -180..180, so 350 to 10 gives diff -340 + 360 = 20. At t = 1 the result
        // is 370, which is the same angle as 10 but is not wrapped back into 0..360.
        if (diff < -180f)
        {
            diff += 360f;
        }
        else if (diff > 180f)
        {
            diff -= 360f;
        }
        return start + diff * t;
    }

    public static float EaseInQuad(float start, float end, float t) { return Linear(start, end, Quad(t)); }
    public static float EaseOutQuad(float start, float end, float t) { return Linear(start, end, Out(Quad, t)); }
    public static float EaseInOutQuad(float start, float end, float t) { return Linear(start, end, InOut(Quad, t)); }
    public static float EaseInCubic(float start, float end, float t) { return Linear(start, end, Cubic(t)); }
    public static float EaseOutCubic(float start, float end, float t) { return Linear(start, end, Out(Cubic, t)); }
    public static float EaseInOutCubic(float start, float end, float t) { return Linear(start, end, InOut(Cubic, t)); }
    public static float EaseInQuart(float start, float end, float t) { return Linear(start, end, Quart(t)); }
    public static float EaseOutQuart(float start, float end, float t) { return Linear(start, end, Out(Quart, t)); }
    public static float EaseInOutQuart(float start, float end, float t) { return Linear(start, end, InOut(Quart, t)); }
    public static float EaseInQuint(float start, float end, float t) { return Linear(start, end, Quint(t)); }
    public static float EaseOutQuint(float start, float end, float t) { return Linear(start, end, Out(Quint, t)); }
    public static float EaseInOutQuint(float start, float end, float t) { return Linear(start, end, InOut(Quint, t)); }
    public static float EaseInSine(float start, float end, float t) { return Linear(start, end, Sine(t)); }
    public static float EaseOutSine(float start, float end, float t) { return Linear(start, end, Out(Sine, t)); }
    public static float EaseInOutSine(float start, float end, float t) { return Linear(start, end, InOut(Sine, t)); }
    public static float EaseInExpo(float start, float end, float t) { return Linear(start, end, Expo(t)); }
    public static float EaseOutExpo(float start, float end, float t) { return Linear(start, end, Out(Expo, t)); }
    public static float EaseInOutExpo(float start, float end, float t) { return Linear(start, end, InOut(Expo, t)); }
    public static float EaseInCirc(float start, float end, float t) { return Linear(start, end, Circ(t)); }
    public static float EaseOutCirc(float start, float end, float t) { return Linear(start, end, Out(Circ, t)); }
    public static float EaseInOutCirc(float start, float end, float t) { return Linear(start, end, InOut(Circ, t)); }
    public static float EaseInBack(float start, float end, float t) { return Linear(start, end, Back(t)); }
    public static float EaseOutBack(float start, float end, float t) { return Linear(start, end, Out(Back, t)); }
    public static float EaseInOutBack(float start, float end, float t) { return Linear(start, end, InOut(Back, t)); }
    public static float EaseInElastic(float start, float end, float t) { return Linear(start, end, Elastic(t)); }
    public static float EaseOutElastic(float start, float end, float t) { return Linear(start, end, Out(Elastic, t)); }
    public static float EaseInOutElastic(float start, float end, float t) { return Linear(start, end, InOut(Elastic, t)); }
    public static float EaseInBounce(float start, float end, float t) { return Linear(start, end, Bounce(t)); }
    public static float EaseOutBounce(float start, float end, float t) { return Linear(start, end, Out(Bounce, t)); }
    public static float EaseInOutBounce(float start, float end, float t) { return Linear(start, end, InOut(Bounce, t)); }

    // The ease-in shapes on 0..1; ease-out mirrors one and ease-in-out joins the two halves.
    private static float Out(Func<float, float> ease, float t) { return 1f - ease(1f - t); }
    /// <summary>
    /// The first half eases in over doubled t and is halved; the second half is mirrored. With
    /// Quad, t = 0.25 gives 0.5² / 2 = 0.125 and t = 0.75 gives 0.875.
    /// </summary>
    private static float InOut(Func<float, float> ease, float t) { return t < 0.5f ? ease(2f * t) / 2f : 1f - ease(2f - 2f * t) / 2f; }
    private static float Quad(float t) { return t * t; }
    private static float Cubic(float t) { return t * t * t; }
    private static float Quart(float t) { return t * t * t * t; }
    private static float Quint(float t) { return t * t * t * t * t; }
    private static float Sine(float t) { return 1f - Mathf.Cos(t * Mathf.PI / 2f); }
    /// <summary>
    /// 2^(10(t-1)) is still about 0.001 at t = 0, so t at or below 0 is pinned to exactly 0.
    /// </summary>
    private static float Expo(float t) { return t <= 0f ? 0f : Mathf.Pow(2f, 10f * (t - 1f)); }
    /// <summary>
    /// Outside 0..1 the square root takes a negative number and gives NaN, so t must stay in range.
    /// </summary>
    private static float Circ(float t) { return 1f - Mathf.Sqrt(1f - t * t); }
    /// <summary>
    /// The extra 1 in 2.70158 makes Back(1) equal 1. On the way there the curve dips below 0; for
    /// example, Back(0.5) is about -0.088.
    /// </summary>
    private static float Back(float t) { return t * t * (2.70158f * t - 1.70158f); }
    /// <summary>
    /// The endpoints are returned unchanged; between them the sine oscillates with a period of 0.3
    /// under a growing envelope.
    /// </summary>
    private static float Elastic(float t) { return t <= 0f || t >= 1f ? t : -Mathf.Pow(2f, 10f * (t - 1f)) * Mathf.Sin((t - 1.075f) * 2f * Mathf.PI / 0.3f); }

    private static float Bounce(float t)
    {
        // Flipping t, building the bouncing curve and subtracting it from 1 turns a bounce-out
        // into the ease-in shape.
        t = 1f - t;
        // 2.75² is 7.5625, so the first arc falls from 1 at flipped t = 0 to exactly 0 at 1/2.75.
        if (t < 1f / 2.75f)
        {
            return 1f - 7.5625f * t * t;
        }
        if (t < 2f / 2.75f)
        {
            // Each later arc is centred between its bounds and lifted by 0.75, 0.9375 or 0.984375,
            // so the bounces shrink. At flipped t = 1 the last arc gives 0.015625 + 0.984375 = 1,
            // so Bounce(0) is 0.
            t -= 1.5f / 2.75f;
            return 1f - (7.5625f * t * t + 0.75f);
        }
        if (t < 2.5f / 2.75f)
        {
            t -= 2.25f / 2.75f;
            return 1f - (7.5625f * t * t + 0.9375f);
        }
        t -= 2.625f / 2.75f;
        return 1f - (7.5625f * t * t + 0.984375f);
    }
}
