/*
 * Relays an evasion sentence to EvasionTriggered subscribers; with none attached, the call does
 * nothing.
 */
using System;
using ZalveLor;
using UnityEngine;

public class EvasionOwnerController : MonoBehaviour
{
	#region Events

	public event Action<string> EvasionTriggered;

	#endregion

	#region Public methods

	public void TriggerEvasionPopup(string sentence)
	{
		if (EvasionTriggered != null)
			EvasionTriggered(sentence);
	}

	#endregion
}
