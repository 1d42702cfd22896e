/*
 * Fades a siren mesh's emission colour and its light's colour to one target colour over a set
 * time. A coroutine started on entering steps both from their own starting colours in the same
 * loop, so they arrive together. It then sets the exact target on both and finishes the action.
 */
using System.Collections;
using UnityEngine;
using HutongGames.PlayMaker;


[ActionCategory("ZalveLor/Gate")]
public class AnimateGateSiren : FsmStateAction
{
    [CheckForComponent(typeof(MeshRenderer))]
    public FsmGameObject siren;
    [CheckForComponent(typeof(Light))]
    public FsmGameObject sirenLight;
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
        MeshRenderer renderer = this.siren.Value.GetComponent<MeshRenderer>();
        Light light = this.sirenLight.Value.GetComponent<Light>();

        Color sirenStartColor = renderer.material.GetColor("_EmissionColor");
        Color lightStartColor = light.color;

        Color targetColor = toColor.Value;
        // Alpha is pinned to 1 for both the emission target and the light target.
        targetColor.a = 1.0f;

        Color sirenColorOffset = targetColor - sirenStartColor;
        Color lightColorOffset = targetColor - lightStartColor;

        float t = 0;

        while (t < duration.Value)
        {
            var perc = t / duration.Value;

            Color sirenColor = sirenStartColor + (sirenColorOffset * perc);
            renderer.material.SetColor("_EmissionColor", sirenColor);

            Color lightColor = lightStartColor + (lightColorOffset * perc);
            light.color = lightColor;

            yield return null;
            
            // Time advances after the yield, so the first frame shows the start colours and the
            // last loop frame stops short of the target; the assignments after the loop close that
            // gap.
            t += Time.deltaTime;
        }

        renderer.material.SetColor("_EmissionColor", targetColor);
        light.color = targetColor;

        Finish();
    }

}
