/*
 * Fades the attached UI Image from full opacity to invisible over fadeTime seconds, starting from
 * Start, then destroys its own GameObject.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CameraBlood : MonoBehaviour
{
    public float fadeTime;

    Image image;

    // Use this for initialization
    public void Start()
    {
        image = GetComponent<Image>();
        StartCoroutine(fadeOut());
    }

    public IEnumerator fadeOut()
    {
        float t = 0f;

        while (t < fadeTime)
        {
            Color endColor = image.color;
            // Alpha falls linearly: with fadeTime 2, alpha is 0.75 after 0.5 s. Unscaled time
            // keeps the fade moving even when Time.timeScale is changed.
            endColor.a = 1f - (t / fadeTime);
            image.color = endColor;

            yield return null;

            t += Time.unscaledDeltaTime;
        }

        Color color = image.color;
        color.a = 0f;
        image.color = color;

        Destroy(gameObject);
    }
}
