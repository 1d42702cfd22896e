/*
 * Declares an input listener action whose state entry runs no code.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace ZalveLor
{
    [ActionCategory("ZalveLor/Input")]
    public class ZalveLorInputListener : PlayerStateAction
    {
        public override void OnEnter()
        {
        }
    }
}
