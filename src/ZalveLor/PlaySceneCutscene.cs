/*
 * Starts the CutsceneCtrl on the given object and finishes at once, without waiting for the
 * cutscene to end. An unset or None cutscene is logged and skipped.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace ZalveLor {
	public class PlaySceneCutscene : FsmStateAction
	{
		[CheckForComponent(typeof(CutsceneCtrl))]
		public FsmGameObject cutscene;

		public override void OnEnter()
		{
            if (cutscene.Value == null || cutscene.IsNone) {
                Debug.LogError("Cutscene is null");
                Finish();
                return;
            }

			var cs = cutscene.Value.GetComponent<CutsceneCtrl>();
			cs.Play();

			Finish();
		}
	}
}
