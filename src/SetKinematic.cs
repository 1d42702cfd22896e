/*
 * On entry, makes a target's rigidbody kinematic and turns off its colliders and its gravity, each
 * behind its own flag. When the state exits, it turns them back on. OnEnter finishes at once, but
 * OnExit still undoes the changes, reading the flags again at that time.
 */
using HutongGames.PlayMaker;
using UnityEngine;

[ActionCategory("ZalveLor")]
public class SetKinematic : PlayerStateAction
{
    public FsmOwnerDefault target;
    public FsmBool disableCollider;
    public FsmBool disableGravity;
    public FsmBool isKinematic;

    /// <summary>
    /// Kept from OnEnter so that OnExit acts on the same object.
    /// </summary>
    private GameObject targetObject;

    public override void Reset()
    {
        disableCollider = true;
        disableGravity = true;
        isKinematic = true;
    }

    public override void OnEnter()
    {
        targetObject = Fsm.GetOwnerDefaultTarget(target);

        if (isKinematic.Value)
        {
            targetObject.GetComponent<Rigidbody>().isKinematic = true;
        }
        if (disableCollider.Value)
        {
            // GetComponents covers every collider on the object itself, not those on its children.
            var colls = targetObject.GetComponents<Collider>();
            foreach (var c in colls)
            {
                c.enabled = false;
            }
        }
        if (disableGravity.Value)
        {
            targetObject.GetComponent<Rigidbody>().useGravity = false;
        }

        Finish();
    }

    public override void OnExit()
    {
        if (isKinematic.Value)
        {
             // Sets fixed values on exit (non-kinematic, colliders enabled, gravity on) rather
             // than the values the body had before entry.
             targetObject.GetComponent<Rigidbody>().isKinematic = false;
        }
        if (disableCollider.Value)
        {
            var colls = targetObject.GetComponents<Collider>();
            foreach (var c in colls)
            {
                c.enabled = true;
            }
        }
        if (disableGravity.Value)
        {
            targetObject.GetComponent<Rigidbody>().useGravity = true;
        }
    }
}
