/*
 * Sends acidEvent when the player carries an AcidSheep component and notAcidEvent otherwise, then
 * finishes in the same frame.
 */
using HutongGames.PlayMaker;

[ActionCategory("ZalveLor")]
public class IsAcid: PlayerStateAction
{
    public FsmEvent acidEvent;
    public FsmEvent notAcidEvent;

    public override void Reset()
    {
        acidEvent = null;
        notAcidEvent = null;
    }

    public override void OnEnter()
    {
        var acidSheep = playerCtrl.GetComponent<AcidSheep>();

        Fsm.Event(acidSheep ? acidEvent : notAcidEvent);
        Finish();
    }
}
