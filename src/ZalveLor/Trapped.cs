using HutongGames.PlayMaker;
using ZalveLor;
using UnityEngine;

namespace ZalveLor
{
    /// <summary>
    /// Sets PlayerController's trap boolean to true
    /// </summary>
    public class Trapped : PlayerStateAction
    {
        /// <summary>
        /// trapped is cleared in OnExit, so it is true only while this state is active.
        /// </summary>
        public override void OnEnter()
        {
            playerCtrl.trapped = true;
        }

        public override void OnExit()
        {
            playerCtrl.trapped = false;
        }
    }
}
