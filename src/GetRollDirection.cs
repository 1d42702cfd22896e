/*
 * On entering, reads the two roll axes from the owner's BaseInputController. It stores their signs
 * as unit horizontal and depth vectors, plus the sum of the two.
 */
using UnityEngine;
using HutongGames.PlayMaker;

using ZalveLor;

[ActionCategory("ZalveLor")]
public class GetRollDirection : PlayerStateAction
{
    public FsmVector3 direction;
    public FsmVector3 horizontalDirection;
    public FsmVector3 verticalDirection;
    BaseInputController inputCtrl;

    public override void Reset()
    {
        direction = Vector3.zero;
        horizontalDirection = Vector3.zero;
        verticalDirection = Vector3.zero;
    }

    public override void OnEnter()
    {
        inputCtrl = playerCtrl.GetComponent<BaseInputController>();
        setDirection();
    }

    void setDirection()
    {
        var horizontalInput = inputCtrl.getInput(InputManager.InputAction.RollHorizontal);
        var verticalInput = inputCtrl.getInput(InputManager.InputAction.RollVertical);

        // Only the sign counts: any positive input maps to a full unit, and 0 maps to zero.
        horizontalDirection.Value = (horizontalInput > 0) ? Vector3.right : ((horizontalInput < 0) ? Vector3.left : Vector3.zero);
        verticalDirection.Value = (verticalInput > 0) ? Vector3.forward : ((verticalInput < 0) ? Vector3.back : Vector3.zero);

        // The sum is not normalized, so right plus forward gives (1, 0, 1) with a length of about
        // 1.41; no input gives a zero vector.
        direction.Value = horizontalDirection.Value + verticalDirection.Value;
    }
}
