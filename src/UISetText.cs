/*
 * Copies content into a Unity UI Text element when the state is entered, without calling Finish.
 */
using UnityEngine;
using UnityEngine.UI;
using HutongGames.PlayMaker;

public class UISetText : FsmStateAction {
	public Text textElement;

	[UIHint(UIHint.TextArea)]
	public FsmString content;

	public override void OnEnter() {
		textElement.text = content.Value;
	}
}
