/*
 * On entering the state, finds the cutscene sequence in the scene whose name equals the configured
 * name, plays it and finishes at once.
 */
using UnityEngine;
using System.Linq;
using ZalveLor;
using HutongGames.PlayMaker;

namespace DefaultNamespace
{
    public class CutscenesSequencePlay : FsmStateAction
    {
        public FsmString cutsceneName;
        public override void OnEnter()
        {
            // If two sequences share the name, SingleOrDefault throws instead of returning null.
            var sequence = Object.FindObjectsOfType<CutscenesSequenceCtrl>().SingleOrDefault(cs => cs.name == cutsceneName.Value);
            if (sequence == null)
            {
                Debug.LogError("No cutscene sequence called " + cutsceneName.Value + " is in the scene.");
                Finish();
                return;
            }

            sequence.PlayCutscenes();
            Finish();
        }
    }
}
