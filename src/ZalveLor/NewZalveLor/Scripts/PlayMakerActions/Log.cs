/*
 * Writes the configured string, prefixed with the action's LogTag, to the Unity console on
 * entering the state.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace ZalveLor.NewZalveLor.Scripts.PlayMakerActions
{
    public class Log : PlayerStateAction
    {
        public FsmString log;
        public override void OnEnter()
        {
            Debug.Log(LogTag + log);
        }
    }
}
