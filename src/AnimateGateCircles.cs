/*
 * Fades two gate circle sprites toward a shared colour over a set time, each either to a fixed
 * visible alpha or to full transparency. A coroutine started on entering steps both sprites in the
 * same loop from the colours they had at the start. It then sets the exact targets and finishes
 * the action.
 */
using System.Collections;
using UnityEngine;
using HutongGames.PlayMaker;


[ActionCategory("ZalveLor/Gate")]
public class AnimateGateCircles : FsmStateAction
{
    [CheckForComponent(typeof(SpriteRenderer))]
    public FsmGameObject innerCircle;
    [CheckForComponent(typeof(SpriteRenderer))]
    public FsmGameObject outerCircle;
    public FsmColor toColor;
    public FsmBool showInner;
    public FsmBool showOuter;
    public FsmFloat duration;
    float time = 0.0f;

    public override void Reset()
    {
        toColor = Color.white;
        showInner = true;
        showOuter = true;
        duration = 1f;
    }

    public override void OnEnter()
    {
        StartCoroutine(animateAlpha());
    }

    IEnumerator animateAlpha()
    {
        SpriteRenderer innerRenderer = this.innerCircle.Value.GetComponent<SpriteRenderer>();
        SpriteRenderer outerRenderer = this.outerCircle.Value.GetComponent<SpriteRenderer>();

        Color innerStartColor = innerRenderer.color;
        Color outerStartColor = outerRenderer.color;

        Color innerTargetColor = toColor.Value;
        Color outerTargetColor = toColor.Value;

        // Shown circles end at alpha 0.784 and hidden ones at 0, while the RGB of both comes from
        // toColor.
        innerTargetColor.a = showInner.Value ? 0.784f : 0f;
        outerTargetColor.a = showOuter.Value ? 0.784f : 0f;

        Color innerColorOffset = innerTargetColor - innerStartColor;
        Color outerColorOffset = outerTargetColor - outerStartColor;

        float t = 0;

        // A duration of 0 or less skips the loop, so both sprites jump straight to their targets.
        while (t < duration.Value)
        {
            // For example, with duration 1 and t 0.5, an inner circle fading from alpha 0 to 0.784
            // is drawn at 0.392.
            var perc = t / duration.Value;

            Color innerColor = innerStartColor + (innerColorOffset * perc);
            Color outerColor = outerStartColor + (outerColorOffset * perc);

            innerRenderer.color = innerColor;
            outerRenderer.color = outerColor;

            yield return null;
            
            t += Time.deltaTime;
        }

        innerRenderer.color = innerTargetColor;
        outerRenderer.color = outerTargetColor;

        Finish();
    }

}
