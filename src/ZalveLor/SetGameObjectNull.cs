/*
 * Clears a GameObject variable on entry.
 */
using UnityEngine;
using HutongGames.PlayMaker;

namespace ZalveLor
{
    [ActionCategory("ZalveLor/Variables")]
    public class SetGameObjectNull : PlayerStateAction
    {
        public FsmGameObject target;

        public override void OnEnter()
        {
            target.Value = null;
        }
    }
}
