/*
 * On enter, moves the player vertically to y plus yOffset, keeping x and z, then finishes; for
 * example y 2 and yOffset 0.5 put it at 2.5.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace ZalveLor
{
    public class EdgeClimbSetYPosition : PlayerStateAction
    {
        public FsmFloat y;
        public FsmFloat yOffset;

        public override void OnEnter()
        {
            playerCtrl.transform.position = new Vector3()
            {
                x = playerCtrl.transform.position.x,
                y = y.Value + yOffset.Value,
                z= playerCtrl.transform.position.z
            };
            Finish();
        }
    }
}
