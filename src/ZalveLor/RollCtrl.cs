/*
 * Turns one player's input into RollPerformed events by two independent routes each frame. The
 * roll stick fires on the frame either axis first exceeds sensitivity. The roll button picks its
 * direction from vertical movement or from facing. Nothing is read while the player's input
 * controller is disabled or its specific input controller refuses input. Both routes can fire in
 * the same frame, giving two events.
 */
using System;
using UnityEngine;

namespace ZalveLor
{
    /// <summary>
    /// Detects when a player rolls.
    /// </summary>
    public class RollCtrl : PlayerBehaviour
    {
        public event EventHandler<RollPerformedEventArgs> RollPerformed;

        public float sensitivity;

        /// <summary>
        /// _hRolled and _vRolled remember whether each roll axis was past the dead zone on the last
        /// read frame; they are not updated while input is blocked.
        /// </summary>
        private bool _hRolled;
        private bool _vRolled;

        public class RollPerformedEventArgs : EventArgs
        {
            public RollType type;
            public Vector3 direction;
        }

        public enum RollGenericType
        {
            Horizontal, Vertical
        }

        public enum RollType
        {
            Right, Left, Vertical
        }

        void Update()
        {
            if (!PlayerCtrl.inputCtrl.enabled)
            {
                return;
            }

            if (!PlayerCtrl.SpecificInputCtrl.CanGetInput)
            {
                return;
            }

            var buttonDown = InputManager.GetInputDown(PlayerCtrl.SpecificInputCtrl.inputSource, InputManager.InputAction.Roll);

            var rollH = InputManager.GetInput(PlayerCtrl.SpecificInputCtrl.inputSource, InputManager.InputAction.RollHorizontal);
            var rollV = InputManager.GetInput(PlayerCtrl.SpecificInputCtrl.inputSource, InputManager.InputAction.RollVertical);

            var hRolledNow = Mathf.Abs(rollH) > sensitivity;
            var vRolledNow = Mathf.Abs(rollV) > sensitivity;
            // Example with sensitivity 0.5: rollH at 0.2 and then 0.7 gives a crossing on the
            // second frame; a third frame at 0.8 does not, because _hRolled is already true.
            var crossed = (hRolledNow && !_hRolled) || (vRolledNow && !_vRolled);
            // Edge state is stored before the subscriber check, so crossings are tracked even with
            // no listeners.
            _hRolled = hRolledNow;
            _vRolled = vRolledNow;

            // This fires only on the frame an axis crosses the dead zone, not while the stick
            // stays past it.
            if (crossed)
            {
                if(RollPerformed != null)
                {
                    RollType rt;
                    Vector3 direction;
                    // The larger axis wins and ties go horizontal; for example, rollH 0.7 with
                    // rollV -0.6 yields Right with direction (1,0,0).
                    if(Mathf.Abs(rollV) > Mathf.Abs(rollH))
                    {
                        rt = RollType.Vertical;
                        direction = new Vector3(0, 0, Mathf.Sign(rollV));
                    }
                    else
                    {
                        rt = rollH < 0 ? RollType.Left : RollType.Right;
                        direction = new Vector3(Mathf.Sign(rollH), 0, 0);
                    }

                    RollPerformed(this, new RollPerformedEventArgs()
                    {
                        type = rt,
                        direction = direction
                    });
                }
            }

            if (buttonDown && RollPerformed != null)
            {
                RollType rt;
                Vector3 direction;

                var moveV = InputManager.GetInput(PlayerCtrl.SpecificInputCtrl.inputSource, InputManager.InputAction.MoveVertical);

                // With vertical movement beyond 0.1 the button roll goes along z by its sign;
                // otherwise it follows facingRight along x.
                if(Mathf.Abs(moveV) > 0.1)
                {
                    rt = RollType.Vertical;
                    direction = new Vector3(0, 0, Mathf.Sign(moveV));
                }
                else
                {
                    rt = PlayerCtrl.facingRight ? RollType.Right : RollType.Left;
                    direction = new Vector3(PlayerCtrl.facingRight ? 1 : -1, 0, 0);
                }

                RollPerformed(this, new RollPerformedEventArgs()
                {
                    type = rt,
                    direction = direction
                });
            }
        }
    }
}
