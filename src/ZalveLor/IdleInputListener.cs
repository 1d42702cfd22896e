/*
 * Reads the player's grab, punch, tech and directional inputs on every update. Once any of them is
 * active, it waits bufferSeconds and then chooses one event from the inputs held at that moment,
 * so near-simultaneous presses can combine into one move. Updates are skipped while the player's
 * FatalityWeaponSlot holds anything. Each chosen event finishes the action; a combination that
 * matches no branch sends nothing, and a later update can start a new check.
 */
namespace ZalveLor
{
    using System.Collections;
    using UnityEngine;
    using HutongGames.PlayMaker;

    public class IdleInputListener : PlayerStateAction
    {
        /// <summary>
        /// Delay in seconds between the first active input and the decision. Longer values give
        /// more time to complete a combination.
        /// </summary>
        public FsmFloat bufferSeconds;

        public FsmEvent techEvent;
        public FsmEvent duckEvent;
        public FsmEvent moveHorizontalEvent;
        public FsmEvent moveVerticalEvent;
        public FsmEvent punchEvent;
        public FsmEvent grabEvent;
        public FsmEvent norrisKickEvent;
        public FsmEvent clubberEvent;
        public FsmEvent footsieEvent;

        protected BaseInputController inputCtrl;

        private bool _techPressed;
        private bool _punchPressed;
        private bool _grabPressed;
        /// <summary>
        /// Raw axis values from the controller. Only their signs and their sizes relative to each
        /// other are used.
        /// </summary>
        private float _vertical;
        private float _horizontal;
        private Coroutine _inputCheck;

        public override void OnEnter()
        {
            inputCtrl = playerCtrl.GetComponent<BaseInputController>();
        }

        public override void OnUpdate()
        {
            if (playerCtrl.FatalityWeaponSlot.HasAny())
                return;
            
            UpdateInputsStates();

            if (_inputCheck == null && (_punchPressed || _techPressed || _grabPressed || _horizontal != 0 || _vertical != 0))
            {
                // One coroutine at a time starts with any input held; it checks the input state as
                // it is after the buffer delay, not as it was when started.
                _inputCheck = StartCoroutine(WaitForInputCheck());
            }
        }

        public override void OnExit()
        {
            // A check still waiting is dropped, so it sends no event into a later state.
            if (_inputCheck != null)
                StopCoroutine(_inputCheck);
            _inputCheck = null;
        }

        private IEnumerator WaitForInputCheck()
        {
            yield return new WaitForSeconds(bufferSeconds.Value);
            // Cleared before deciding, so if no branch matches, the next update can start a fresh
            // check.
            _inputCheck = null;

            // Tech takes priority: while tech is held, grab and plain movement events are never
            // chosen.
            if (_techPressed)
            {
                // With tech and punch together, the order is: no direction gives punch, down gives
                // clubber, back gives footsie, and up gives Norris kick. Forward with no vertical
                // input sends nothing.
                if (_punchPressed)
                {
                    // Both axes must be exactly zero, because float.Epsilon is the smallest
                    // positive float and any nonzero axis fails the test.
                    if (Mathf.Abs(_horizontal) < float.Epsilon && Mathf.Abs(_vertical) < float.Epsilon)
                    {
                        Fsm.Event(punchEvent);
                        Finish();
                        yield break;
                    }
               
                    if (_vertical < 0f)
                    {
                        Fsm.Event(clubberEvent);
                        Finish();
                        yield break;
                    }

                    // Back means against the facing direction: facing right with horizontal -1, or
                    // facing left with +1.
                    bool isBack = playerCtrl.facingRight && _horizontal < 0 ||
                                  !playerCtrl.facingRight && _horizontal > 0;

                    if (isBack)
                    {
                        Fsm.Event(footsieEvent);
                        Finish();
                        yield break;
                    }

                    if (_vertical > 0)
                    {
                        Fsm.Event(norrisKickEvent);
                        Finish();
                        yield break;
                    }
                }
                else
                {
                    // Tech alone: down sends duckEvent, and any other direction, or none, sends
                    // techEvent.
                    if (_vertical < 0)
                    {
                        Fsm.Event(duckEvent);
                        Finish();
                        yield break;
                    }

                    Fsm.Event(techEvent);
                    Finish();
                    yield break;
                }
            }
            else
            {
                // Without tech, movement wins over punch and grab, and punch wins over grab.
                if (_horizontal != 0f || _vertical != 0f)
                {
                    // Example: horizontal 0.7 with vertical -0.3 sends moveHorizontalEvent, while
                    // equal sizes such as 0.5 and 0.5 send moveVerticalEvent.
                    if (Mathf.Abs(_horizontal) > Mathf.Abs(_vertical))
                    {
                        Fsm.Event(moveHorizontalEvent);
                        Finish();
                        yield break;
                    }

                    Fsm.Event(moveVerticalEvent);
                    Finish();
                    yield break;
                }

                if (_punchPressed)
                {
                    Fsm.Event(punchEvent);
                    Finish();
                    yield break;
                }

                if (_grabPressed)
                {
                    Fsm.Event(grabEvent);
                    Finish();
                    yield break;
                }
            }
        }

        private  void UpdateInputsStates()
        {
            // Inputs are looked up by string name here, and a button counts as pressed above 0.
            _grabPressed = inputCtrl.getInput("Grab") > 0;
            _punchPressed = inputCtrl.getInput("Punch") > 0;
            _techPressed = inputCtrl.getInput("Tech") > 0;
            _vertical = inputCtrl.getInput("MoveVertical");
            _horizontal = inputCtrl.getInput("MoveHorizontal");
        }
    }
}
