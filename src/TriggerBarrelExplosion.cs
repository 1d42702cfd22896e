/*
 * Runs a barrel's countdown inside a PlayMaker state. On entry it finds the barrel's Animator and
 * first MeshRenderer, then starts a coroutine. The coroutine brightens the first material's
 * emission, fires the "AboutToExplode" animator trigger, waits unitsBeforeExplosion seconds and
 * then sends targetEvent to the owning FSM. If no MeshRenderer is found, it logs an error and no
 * countdown starts.
 */
using HutongGames.PlayMaker;
using System.Collections;
using UnityEngine;


public class TriggerBarrelExplosion : FsmStateAction {

    public FsmFloat unitsBeforeExplosion = 5;
    public FsmEvent targetEvent;
    public FsmFloat blinkDurationUnitMultiplier = 0.5f;
    public FsmColor blinkColor;
    public FsmColor defaultColor;
    public FsmFloat maxEmissionValue;
    public FsmFloat minEmissionValue;
    public FsmBool useAnimation;
    MeshRenderer _renderer;
    Animator _animator;

    public override void Reset() {
        unitsBeforeExplosion = 5;
    }

    public override void OnEnter() {
        // The Animator is searched from the BarrelProperties parent downward, so it can sit beside
        // the owner rather than under it.
        _animator = Owner.GetComponentInParent<BarrelProperties>().GetComponentInChildren<Animator>();
        _renderer = Owner.GetComponentInChildren<MeshRenderer>();
        if (_renderer == null) {
            Debug.LogError("There is no MeshRenderer component on Barrel: BarrelExplosionCountdown.cs");
            return;
        }
        StartCoroutine(StartAnimationExplosion());
    }

    IEnumerator StartAnimationExplosion() {
        StartCoroutine(ChangeColor());
        _animator.SetTrigger("AboutToExplode");
        yield return new WaitForSeconds(unitsBeforeExplosion.Value);
        Explode();
    }

    IEnumerator TimerExplosion() {
        var counter = unitsBeforeExplosion;
        while (counter.Value > 0) {
            counter.Value -= 1;
            StartCoroutine(ChangeColor());
            yield return new WaitForSeconds(1);
        }
        Explode();
    }

    IEnumerator ChangeColor() {
        SetMaterialEmission(maxEmissionValue.Value);
        yield return null;
    }

    private void SetMaterialEmission(float emission) {
        var emissionColor = blinkColor.Value;
        // The emission color is blinkColor scaled by the gamma-space form of the value. For
        // example, a value of 1 leaves blinkColor unchanged, because LinearToGammaSpace(1) is 1.
        _renderer.materials[0].SetColor("_EmissionColor", emissionColor * Mathf.LinearToGammaSpace(emission));
    }

    private void SetMaterialColor(Color color) {
        _renderer.materials[0].color = color;
    }

    void Explode() {
        Fsm.Event(targetEvent);
    }
}
