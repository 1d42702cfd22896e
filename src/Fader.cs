/*
 * Fades a full-screen CanvasGroup between transparent and opaque with coroutines run on the
 * singleton instance, and can show a looping loading image during the fade. The static FadeTo*
 * methods start the matching Do* coroutine on Instance, with fadeTime as the default duration.
 * Each coroutine raises its starting event, shows or hides the loading image, ramps
 * CanvasGroup.alpha on unscaled time, then raises its finished event. OnGUI also draws an
 * immediate-mode tint with fadeColor on every GUI pass, and the coroutines change that colour only
 * at the end, and only when useOnGui is set.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using ZalveLor;

public class Fader : Singleton<Fader>
{
    public delegate void FaderEventHandler();
    public static event FaderEventHandler FadedIn;
    public static event FaderEventHandler FadingIn;
    public static event FaderEventHandler FadedOut;
    public static event FaderEventHandler FadingOut;

    public Image overlay;

    public float fadeTime = 1.0f;

    public Color fadeColor = new Color(0.0f, 0.0f, 0.0f, 0.0f);
    public bool useOnGui = false;

    public CanvasGroup CanvasGroup;

    public AnimatedImageCtrl animatedLoadingImage;

    private Texture2D fadeTexture;
    private Rect fadeRect;

    /// <summary>
    /// Hides the base Instance so callers get a Fader; the as cast yields null if the stored
    /// instance is not a Fader.
    /// </summary>
    public static new Fader Instance
    {
        get { return mInstance as Fader; }
        private set { mInstance = value; }
    }

    void Awake()
    {
        fadeTexture = new Texture2D(0, 0);
        // fadeRect takes the screen size at Awake, so it does not follow later resolution changes.
        fadeRect = new Rect(0, 0, Screen.width, Screen.height);
    }

    void OnGUI()
    {
        GUI.color = fadeColor;
        GUI.DrawTexture(fadeRect, fadeTexture);
    }

    public static Coroutine FadeToTransparent(bool forceStartColor = false, float delay = 0f, bool showLoadingAnimation = true)
    {
        return Instance.StartCoroutine(DoFadeToTransparent(Instance.fadeTime, forceStartColor, delay, showLoadingAnimation));
    }

    public static Coroutine FadeToTransparent(float duration, bool forceStartColor = false, float delay = 0f, bool showLoadingAnimation = true)
    {
        return Instance.StartCoroutine(DoFadeToTransparent(duration, forceStartColor, delay, showLoadingAnimation));
    }

    public static Coroutine FadeToColor(bool forceStartTransparent = false, bool showLoadingAnimation = true)
    {
        return Instance.StartCoroutine(DoFadeToColor(Instance.fadeTime, forceStartTransparent, showLoadingAnimation));
    }

    public static Coroutine FadeToColor(float duration, bool forceStartTransparent = false, bool showLoadingAnimation = true)
    {
        return Instance.StartCoroutine(DoFadeToColor(duration, forceStartTransparent, showLoadingAnimation));
    }

    public static IEnumerator DoFadeToTransparent(float duration, bool forceStartColor = false, float startDelay = 0f, bool showLoadingAnimation = true)
    {
        if (FadingIn != null) FadingIn();

        if (!showLoadingAnimation)
        {
            Instance.animatedLoadingImage.ShowTargetImage(false);
            Instance.animatedLoadingImage.Stop();
        }
        else
        {
            Instance.animatedLoadingImage.ShowTargetImage(true);
            Instance.animatedLoadingImage.Play();
        }

        if (forceStartColor)
            Instance.CanvasGroup.alpha = 1;
        // The delay counts real time, so it still runs out while Time.timeScale is 0.
        // forceStartColor is applied before the wait, so the screen stays covered during it.
        yield return new WaitForSecondsRealtime(startDelay);
        // A zero or negative duration snaps to transparent and exits without raising FadedIn.
        if (duration <= 0)
        {
            Instance.CanvasGroup.alpha = 0f;
            yield break;
        }

        // Alpha falls linearly: with duration 2, after 0.5 s of unscaled time it is 1 - 0.25 =
        // 0.75. The loop stops before t reaches duration, so the step below sets the exact end
        // value.
        for (float t = 0.0f; t < duration; t += Time.unscaledDeltaTime)
        {
            Instance.CanvasGroup.alpha = 1 - t / duration;
            yield return null;
        }
        // alpha is a Color copy and only its a component is used; with useOnGui set, the OnGUI
        // tint is cleared instead of the CanvasGroup.
        var alpha = Instance.useOnGui ? Instance.fadeColor : Instance.overlay.color;
        alpha.a = 0;
        if (Instance.useOnGui)
            Instance.fadeColor = alpha;
        else
            Instance.CanvasGroup.alpha = 0;

        if (FadedIn != null) FadedIn();
    }

    public static IEnumerator DoFadeToColor(float duration, bool forceStartTransparent = false, bool showLoadingAnimation = true)
    {
        if (FadingOut != null) FadingOut();

        if (!showLoadingAnimation)
        {
            Instance.animatedLoadingImage.ShowTargetImage(false);
            Instance.animatedLoadingImage.Stop();
        }
        else
        {
            Instance.animatedLoadingImage.ShowTargetImage(true);
            Instance.animatedLoadingImage.Play();
        }

        if (forceStartTransparent)
            Instance.CanvasGroup.alpha = 0;

        // Unlike the transparent fade there is no start delay; a zero or negative duration snaps
        // to opaque and skips FadedOut.
        if (duration <= 0)
        {
            Instance.CanvasGroup.alpha = 1f;
            yield break;
        }

        for (float t = 0.0f; t < duration; t += Time.unscaledDeltaTime)
        {
            // Mirrors the transparent ramp: with duration 2, alpha is 0.25 after 0.5 s.
            Instance.CanvasGroup.alpha = t / duration;
            yield return null;
        }
        var alpha = Instance.useOnGui ? Instance.fadeColor : Instance.overlay.color;
        alpha.a = 1;
        if (Instance.useOnGui)
            Instance.fadeColor = alpha;
        else
            Instance.CanvasGroup.alpha = 1;

        if (FadedOut != null) FadedOut();
    }
}
