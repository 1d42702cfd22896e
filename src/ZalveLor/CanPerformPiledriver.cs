/*
 * On entry, sends either pileDriverEvent or hammerEvent, based on the detected players and, if the
 * option is set, on whether the player is close to the ground.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace ZalveLor
{
    public class CanPerformPiledriver : PlayerStateAction
    {
        [ArrayEditor(VariableType.GameObject)] public FsmArray detectedPlayers;
        public FsmBool denyIfCloseToTheGround;

        public FsmEvent pileDriverEvent;
        public FsmEvent hammerEvent;

        public override void OnEnter()
        {
            CloseToGroundListener listener = playerCtrl.CloseToGroundListener;

            // A missing listener counts as not close to the ground.
            bool closeToGround = listener == null ? false : listener.CloseToGround;

            if (denyIfCloseToTheGround.Value)
            {
                // With the deny option on, two detected players while close to the ground still
                // give hammerEvent. With the option off, only an empty array gives hammerEvent.
                if (!closeToGround && detectedPlayers.Values.Length > 0)
                {
                    Fsm.Event(pileDriverEvent);
                }
                else
                {
                    Fsm.Event(hammerEvent);
                }
            }
            else 
            {
                if (detectedPlayers.Values.Length > 0)
                {
                    Fsm.Event(pileDriverEvent);
                }
                else
                { 
                    Fsm.Event(hammerEvent);
                }
            }
        }
    }
}
