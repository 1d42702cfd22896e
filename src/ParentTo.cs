/*
 * Reparents gameObject under targetParent for the life of the state. It remembers the previous
 * parent so that OnExit can restore it.
 */
using UnityEngine;
using HutongGames.PlayMaker;

[ActionCategory("ZalveLor")]
public class ParentTo : PlayerStateAction {
	public FsmGameObject gameObject;
	public FsmGameObject targetParent;

    GameObject previousParent;

	public override void Reset() {
		gameObject = null;
		targetParent = null;
	}

	public override void OnEnter() {
        Transform parent = gameObject.Value.transform.parent;
        // A null here means the object was at the root, and OnExit returns it to the root.
        previousParent = parent != null ? parent.gameObject : null;
		gameObject.Value.transform.parent = targetParent.Value.transform;
	}

    public override void OnExit()
    {
        gameObject.Value.transform.parent = previousParent != null ? previousParent.transform : null;
    }

}
