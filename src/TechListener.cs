/*
 * Reads tech, movement and punch input each frame and turns it into block, duck or combo-start
 * events. When the player holds a fatality weapon and denyIfFatalityWeapon is set, the action
 * finishes instead. Without checkComboStart, block and duck are sent straight from held input.
 * With it, each tech press starts WaitDelay. WaitDelay reads the fields that CheckInput keeps
 * refreshing, so its choice uses the input from the last frame before the delay ends.
 */
using System.Collections;
using UnityEngine;
using HutongGames.PlayMaker;

[ActionCategory("ZalveLor")]
public class TechListener : PlayerStateAction
{
	public FsmEvent duckEvent;
	public FsmEvent blockEvent;
	public FsmBool denyIfFatalityWeapon;
	public FsmBool checkComboStart;
	public FsmFloat comboStartDelay;
	public FsmEvent clubberEvent;
	public FsmEvent footsieEvent;
	public FsmEvent punchEvent;

	protected BaseInputController inputCtrl;

	private float _chargeTime;
	private float vertical;
	private float h;
	private bool back;
	private bool punch;

    public override void OnEnter()
    {
        _chargeTime = 0;
        inputCtrl = playerCtrl.GetComponent<BaseInputController>();
        CheckInput();
    }

    public override void OnUpdate()
    {
        CheckInput();
    }

    void CheckInput()
    {
        if (denyIfFatalityWeapon.Value && playerCtrl.FatalityWeaponSlot.HasAny())
        {
            Finish();
            return;
        }

        var block = inputCtrl.getInput(InputManager.InputAction.Tech) > 0f;
        var blockDown = inputCtrl.getInputDown(InputManager.InputAction.Tech);
        vertical = inputCtrl.getInput(InputManager.InputAction.MoveVertical);
        h = inputCtrl.getInput("MoveHorizontal");
        // Back means horizontal input against the facing: facing right with h < 0, or facing left
        // with h > 0.
        back = (playerCtrl.facingRight && h < 0f) || (!playerCtrl.facingRight && h > 0f);
		punch = inputCtrl.getInput("Punch") > 0f;

        if (checkComboStart.Value)
        {
            if (blockDown)
            {
                StartCoroutine(WaitDelay());
            }
        }
        else
        {
            // Both checks are true whenever block is held, so holding tech with down held sends
            // blockEvent and then duckEvent in the same frame.
            if (block || (block && (vertical > 0)))
            {
				Fsm.Event(blockEvent);
            }

            if (block && vertical < 0)
            {
                Fsm.Event(duckEvent);
            }
        }
    }

    /// <summary>
    /// Choice after the delay. With punch held and a direction, a mostly vertical down input gives
    /// clubber, and a mostly vertical up input sends nothing. Otherwise back gives footsie, and
    /// forward sends nothing. Punch with no direction sends punchEvent without finishing. Without
    /// punch, down gives duck and anything else gives block.
    /// </summary>
    IEnumerator WaitDelay()
    {
        yield return new WaitForSeconds(comboStartDelay.Value);
        // take last frame input
        if (punch)
        {
            if (vertical != 0 || h != 0)
            {
                // Example: vertical -0.8 and h 0.3 pick clubber. Vertical 0.5 and h -0.5 while
                // facing right fail the strict >, so back is tested and footsie fires.
                if (Mathf.Abs(vertical) > Mathf.Abs(h))
                {
                    if (vertical < 0)
                    {
                        Fsm.Event(clubberEvent);
                        Finish();
                    }
                }
                else if (back)
                {
                    Fsm.Event(footsieEvent);
                    Finish();
                }
            }
            else
            {
                Fsm.Event(punchEvent);
            }
        }
        else
        {
            if (vertical < 0)
            {
                Fsm.Event(duckEvent);
            }
            else
            {
                Fsm.Event(blockEvent);
            }
        }
    }
}
