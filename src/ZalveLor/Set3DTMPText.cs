/*
 * Copies the FSM string into the assigned TextMeshPro element on entry and finishes immediately.
 */
namespace ZalveLor {
	using HutongGames.PlayMaker;
	using TMPro;

	public class Set3DTMPText: PlayerStateAction {
		public TextMeshPro tmpGuiElement;
		
		[UIHint(UIHint.TextArea)]
		public FsmString content;

		public override void OnEnter() {
            tmpGuiElement.text = content.Value;
            Finish();
		}
	}
} 
