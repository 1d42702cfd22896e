/*
 * Fires a named trigger on the first Animator found on the target object or its children, then
 * finishes in the same frame; a missing target or Animator just finishes without firing.
 */
using Spine;
using UnityEngine;
using HutongGames.PlayMaker;

public class SetChildAnimatorTrigger : PlayerStateAction {
    [RequiredField]
    public FsmOwnerDefault gameObject;
    [RequiredField, UIHint(UIHint.AnimatorTrigger)]
    public FsmString trigger;

    private Animator _animator;

    /// <summary>
    /// Both fields are cleared so the inspector starts empty.
    /// </summary>
    public override void Reset() {
        gameObject = null;
        trigger = null;
    }

    public override void OnEnter() {
        var go = Fsm.GetOwnerDefaultTarget(gameObject);
        if (go == null) {
            Finish();
            return;
        }

        _animator = go.GetComponentInChildren<Animator>();

        if (_animator == null) {
            Finish();
            return;
        }

        SetTrigger();
        Finish();
    }

    private void SetTrigger() {
        if (_animator != null) {
            _animator.SetTrigger(trigger.Value);
        }
    }
}
