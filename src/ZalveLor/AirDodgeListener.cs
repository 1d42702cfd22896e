using HutongGames.PlayMaker;
using UnityEngine;


namespace ZalveLor
{
    public class AirDodgeListener : PlayerStateAction
    {
        public FsmEvent inputEvent;
        public FsmVector3 storeDodgeDirection;

        public override void OnUpdate()
        {
            var dodgeH = playerCtrl.inputCtrl.getInput(InputManager.InputAction.RollHorizontal);
            var dodgeV = playerCtrl.inputCtrl.getInput(InputManager.InputAction.RollVertical);

            // Either axis being non-zero triggers a dodge, including input along a single axis. The
            // direction is normalized, so for example (1, 0, 1) becomes about (0.707, 0, 0.707).
            if (dodgeH != 0 || dodgeV != 0)
            {
                var direction = new Vector3(dodgeH, 0.0f, dodgeV);
                storeDodgeDirection.Value = direction.normalized;

                Fsm.Event(inputEvent);
            }

        }
    }
}
