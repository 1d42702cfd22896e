/*
 * Fades a mesh material's emission colour to a target colour over a set time. OnEnter starts a
 * coroutine that interpolates linearly each frame from the colour read at the start. When time
 * runs out it sets the exact target and only then finishes the action.
 */
using System.Collections;
using UnityEngine;
using HutongGames.PlayMaker;


[ActionCategory("ZalveLor")]
public class AnimateEmissionColor : FsmStateAction
{
    [CheckForComponent(typeof(MeshRenderer))]
    public FsmGameObject renderer;
    public FsmColor toColor;
    public FsmFloat duration;
    float time = 0.0f;

    public override void Reset()
    {
        toColor = Color.white;
        duration = 1f;
    }

    public override void OnEnter()
    {
        StartCoroutine(animateAlpha());
    }

    IEnumerator animateAlpha()
    {
        MeshRenderer renderer = this.renderer.Value.GetComponent<MeshRenderer>();

        Color startColor = renderer.material.GetColor("_EmissionColor");

        Color targetColor = toColor.Value;
        // Target alpha is forced to 1 whatever toColor holds, because the component-wise offset
        // interpolates alpha too.
        targetColor.a = 1.0f;

        Color colorOffset = targetColor - startColor;

        float t = 0;

        while (t < duration.Value)
        {
            // For example, with duration 2 and t 0.5, perc is 0.25, so a black start and a white
            // target give a quarter-grey emission.
            var perc = t / duration.Value;

            Color color = startColor + (colorOffset * perc);

            renderer.material.SetColor("_EmissionColor", color);

            yield return null;
            
            t += Time.deltaTime;
        }

        renderer.material.SetColor("_EmissionColor", targetColor);

        Finish();
    }

}
