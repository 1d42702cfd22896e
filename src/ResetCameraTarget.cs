/*
 * Swaps which player the scene's CameraController follows: the reset target is added to its
 * targetPlayers list and the removed target is taken out.
 */
using ZalveLor;
using UnityEngine;

public class ResetCameraTarget : PlayerStateAction
{
    [HutongGames.PlayMaker.CheckForComponent(typeof(PlayerController))]
    public HutongGames.PlayMaker.FsmGameObject targetToRemove;
    [HutongGames.PlayMaker.CheckForComponent(typeof(PlayerController))]
    public HutongGames.PlayMaker.FsmGameObject targetToReset;

    private CameraController _cc;

    public override void OnEnter()
    {
        _cc = Object.FindObjectOfType<CameraController>();
        // With no CameraController in the scene, the action logs and returns without finishing.
        if (_cc == null)
        {
            Debug.Log("SetCameraTarget - CameraController is null");
            return;
        }

        _cc.targetPlayers.Add(targetToReset.Value.GetComponent<PlayerController>());
        _cc.targetPlayers.Remove(targetToRemove.Value.GetComponent<PlayerController>());

    }
}
