/*
 * Copies the other player's facingRight onto this player, once on entry or, when everyFrame is
 * set, again on every update until the state exits.
 */
using ZalveLor;
using UnityEngine;

public class SameFacing : PlayerStateAction
{
    public HutongGames.PlayMaker.FsmGameObject other;
    private PlayerController _otherPlayerController;
    public HutongGames.PlayMaker.FsmBool everyFrame = false;

    public override void OnEnter()
    {
        Init();
        SetFacing();

        if (!everyFrame.Value)
            Finish();
    }

    public override void OnUpdate()
    {
        SetFacing();
    }

    void Init()
    {
        // A missing PlayerController is only logged, and SetFacing reads from this field, so other
        // must hold a PlayerController.
        _otherPlayerController = other.Value.GetComponent<PlayerController>();
        if (_otherPlayerController == null)
        {
            Debug.Log("Player controller needed");
        }
    }

    void SetFacing()
    {
        playerCtrl.facingRight = _otherPlayerController.facingRight;
    }
}
