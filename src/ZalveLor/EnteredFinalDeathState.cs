/*
 * Copies value onto the player controller's enteredFinalDeathState flag on enter, then finishes.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace ZalveLor
{
    public class EnteredFinalDeathState : PlayerStateAction
    {
        public FsmBool value;

        public override void OnEnter()
        {
            playerCtrl.enteredFinalDeathState = value.Value;
            Finish();
        }
    }
}
