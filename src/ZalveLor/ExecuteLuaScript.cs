/*
 * Holds a path string; entering its state runs no code.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace ZalveLor
{
    public class ExecuteLuaScript : FsmStateAction
    {
        public FsmString path;

        public override void OnEnter()
        {
        }
    }
}
