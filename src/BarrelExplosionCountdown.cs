/*
 * Runs a blinking countdown on the owning barrel and then sends a named event to another FSM on
 * the same object. OnEnter finds the mesh renderer and the target FSM. The countdown coroutine
 * starts one blink coroutine per step, and each blink raises and then lowers the emission of the
 * first material. After the last wait, the countdown sends the event.
 */
using System;
using System.Collections;
using HutongGames.PlayMaker;
using UnityEngine;
using Random = UnityEngine.Random;

public class BarrelExplosionCountdown : FsmStateAction
{
    public FsmInt countDownSteps = 3;
    public FsmFloat timeUnitInSeconds = 1f;
    public FsmString targetEventName = "TEMPORARY_NAME";
    public FsmString targetFsmName = "TEMPORARY_NAME";
    public FsmColor blinkColor;
    public FsmColor defaultColor;
    public FsmFloat maxEmissionValue;
    public FsmFloat minEmissionValue;
    public FsmFloat blinkDurationUnitMultiplier = 0.5f;
    private MeshRenderer m_Renderer;
    private PlayMakerFSM m_TargetFsm;

    public override void Reset()
    {
        countDownSteps = 3;
        targetEventName = "TEMPORARY_NAME";
        targetFsmName = "TEMPORARY_NAME";
    }

    public override void OnEnter()
    {
        m_Renderer = Owner.GetComponent<MeshRenderer>();
        if (m_Renderer == null)
        {
            Debug.LogWarning("There is no MeshRenderer component on Barrel: BarrelExplosionCountdown.cs");
            return;
        }

        m_TargetFsm = PlayMakerFSM.FindFsmOnGameObject(Owner, targetFsmName.Value);
        // If either lookup fails, the method returns before the countdown starts, so the barrel
        // neither blinks nor sends its event.
        if (m_TargetFsm == null)
        {
            Debug.LogWarning(
                $"There is no FSM named {targetFsmName.Value} on Barrel: BarrelExplosionCountdown.cs");
            return;
        }

        StartCoroutine(StartCountdown());
    }

    IEnumerator StartCountdown()
    {
        // Counts a copy of the value, so every entry runs all steps. Example: 3 steps at 1 second
        // explode after 3 seconds.
        int currentSeconds = countDownSteps.Value;
        // A step count of zero or less skips the loop, so the event is sent at once, still inside
        // OnEnter.
        while (currentSeconds > 0)
        {
            currentSeconds--;
            // Each blink runs as its own coroutine, so it does not delay the countdown's wait;
            // with a multiplier below 1, a blink ends before the next one starts.
            StartCoroutine(ChangeColor());
            yield return new WaitForSeconds(timeUnitInSeconds.Value);
        }

        Explode();
    }

    IEnumerator ChangeColor()
    {
        SetMaterialEmission(maxEmissionValue.Value);
        // The bright phase lasts a fraction of one step. With a 1 second unit and a multiplier of
        // 0.5, the barrel glows for 0.5 seconds and stays dim for the other 0.5.
        yield return new WaitForSeconds(timeUnitInSeconds.Value * blinkDurationUnitMultiplier.Value);
        SetMaterialEmission(minEmissionValue.Value);
    }

    void SetMaterialEmission(float emission)
    {
        // The emission value goes through LinearToGammaSpace before it scales blinkColor, so only
        // the brightness follows the min and max values. Renderer.materials gives this renderer
        // its own material instances.
        m_Renderer.materials[0].SetColor("_EmissionColor", blinkColor.Value * Mathf.LinearToGammaSpace(emission));
    }

    void SetMaterialColor(Color color)
    {
        m_Renderer.materials[0].color = color;
    }

    void Explode()
    {
        // The event name is sent to the FSM found in OnEnter, not to this action's own FSM.
        m_TargetFsm.SendEvent(targetEventName.Value);
    }
}
