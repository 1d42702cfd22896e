/*
 * On each update, a held Punch input sends punchEvent and finishes. The exception is when the
 * player is near the ground and canBeCloseToTheGround is false.
 */
namespace ZalveLor
{
  
  public class AirbornePunchListener : PlayerStateAction
  {
    public HutongGames.PlayMaker.FsmBool canBeCloseToTheGround;
    public HutongGames.PlayMaker.FsmEvent punchEvent;

    public override void OnUpdate()
    {
      var inputPressed = playerCtrl.inputCtrl.getInput(InputManager.InputAction.Punch) > 0f;
      if (inputPressed)
      {
        // With no CloseToGroundListener, the player counts as far from the ground, so the punch is
        // allowed.
        var closeToGround = playerCtrl.CloseToGroundListener != null && playerCtrl.CloseToGroundListener.CloseToGround;
        if (!closeToGround || canBeCloseToTheGround.Value)
        {
          Fsm.Event(punchEvent);
          Finish();
        }
      }
    }
  }
}
