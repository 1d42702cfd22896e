/*
 * On entering, finds a GroundpoundOffsetManager in the scene and stores the offset it gives for
 * the target's PlayerController character. When the target or the manager is missing, storedOffset
 * keeps its old value and the action still finishes.
 */
using HutongGames.PlayMaker;
using UnityEngine;

public class GetGroundpoundOffset : FsmStateAction
{
    [CheckForComponent(typeof(PlayerController))]
    public FsmGameObject targetEntity;

    public FsmVector3 storedOffset;

    public override void OnEnter()
    {
        if (targetEntity.Value == null)
        {
            Debug.Log("GetGroundpoundOffset - targetEntity is null. Finishing...");
            Finish();
            return;
        }

        // The scene search runs again on every entry; its result is not kept.
        GroundpoundOffsetManager manager = Object.FindObjectOfType<GroundpoundOffsetManager>();

        if (manager == null)
        {
            Finish();
            return;
        }

        Vector3 offset = manager.GetOffset(targetEntity.Value.GetComponent<PlayerController>().character);

        storedOffset.Value = offset;
        Finish();
    }
}
