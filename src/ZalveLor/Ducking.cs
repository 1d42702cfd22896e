using HutongGames.PlayMaker;
using ZalveLor;
using UnityEngine;

namespace ZalveLor
{
    /// <summary>
    /// Marks the player as ducking while assigned to a player's state
    /// </summary>
    [ActionCategory("ZalveLor")]
    public class Ducking : PlayerStateAction
    {
        /// <summary>
        /// ducking stays true only while this state is active. Any transition out of the state
        /// clears it.
        /// </summary>
        public override void OnEnter()
        {
            playerCtrl.ducking = true;
        }

        public override void OnExit()
        {
            playerCtrl.ducking = false;
        }
    }
}
