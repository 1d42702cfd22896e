/*
 * Sends G_BUSY to each other PlayMakerFSM on the owner when the state is entered, and RESET to
 * them on exit.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using HutongGames.PlayMaker;

[ActionCategoryAttribute("ZalveLor")]
public class LockFsms : PlayerStateAction
{
    private IEnumerable<PlayMakerFSM> otherFsms;

    public override void OnEnter()
    {
        // The LINQ query is deferred, so OnExit re-runs it and reaches the FSMs present at exit
        // time.
        otherFsms = Owner.GetComponents<PlayMakerFSM>().
                            Where(fsm => fsm.Fsm != Fsm);

        foreach (var fsm in otherFsms)
        {
            fsm.SendEvent(ZalveLor.FsmEvents.G_BUSY);
        }
    }

    public override void OnExit()
    {
        foreach (var fsm in otherFsms)
        {
            fsm.SendEvent(ZalveLor.FsmEvents.RESET);
        }
    }
}
