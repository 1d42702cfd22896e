/*
 * Copies content into a TextMeshPro UI text element on entry and finishes at once.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using TMPro;

namespace ZalveLor {

	public class UISetTMPText : FsmStateAction {
		public TextMeshProUGUI tmpGuiElement;

		[UIHint(UIHint.TextArea)]
		public FsmString content;

		public override void OnEnter() {
			tmpGuiElement.text = content.Value;
			Finish();
		}
	}
}
