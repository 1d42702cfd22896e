/*
 * Fades a sprite renderer's colour to a target over a set time, optionally with an alpha of its
 * own. A coroutine started on entering interpolates from the colour read at the start. When time
 * runs out it sets the exact target and finishes the action.
 */
using System.Collections;
using UnityEngine;
using HutongGames.PlayMaker;


[ActionCategory("ZalveLor")]
public class AnimateSpriteColor : FsmStateAction
{
    [CheckForComponent(typeof(SpriteRenderer))]
    public FsmGameObject sprite;
    public FsmColor toColor;
    public FsmBool overrideAlpha;
    public FsmFloat toAlpha;
    public FsmFloat duration;
    float time = 0.0f;

    public override void Reset()
    {
        toColor = Color.white;
        overrideAlpha = false;
        toAlpha = 1f;
        duration = 1f;
    }

    public override void OnEnter()
    {
        StartCoroutine(animateAlpha());
    }

    IEnumerator animateAlpha()
    {
        SpriteRenderer spriteRenderer = this.sprite.Value.GetComponent<SpriteRenderer>();

        Color startColor = spriteRenderer.color;

        Color targetColor = toColor.Value;

        // Without the override the target alpha is whatever toColor carries, so a fully
        // transparent toColor fades the sprite out.
        if (overrideAlpha.Value)
        {
            targetColor.a = toAlpha.Value;
        }

        Color colorOffset = targetColor - startColor;

        float t = 0;

        while (t < duration.Value)
        {
            var perc = t / duration.Value;

            Color color = startColor + (colorOffset * perc);

            spriteRenderer.color = color;

            yield return null;
            
            t += Time.deltaTime;
        }

        spriteRenderer.color = targetColor;

        Finish();
    }

}
