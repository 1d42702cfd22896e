/*
 * Starts the CutscenesSequenceCtrl on the given object through PlayCutscenes and finishes at once,
 * without waiting for the sequence. An unset or None cutscene is logged and skipped.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace ZalveLor {
	public class PlaySceneCutscenesSequence : FsmStateAction
	{
		[CheckForComponent(typeof(CutscenesSequenceCtrl))]
		public FsmGameObject cutscene;

		public override void OnEnter()
		{
            if (cutscene.Value == null || cutscene.IsNone) {
                Debug.LogError("Cutscene is null");
                Finish();
                return;
            }

			var cs = cutscene.Value.GetComponent<CutscenesSequenceCtrl>();
			cs.PlayCutscenes();

			Finish();
		}
	}
}
