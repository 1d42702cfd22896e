/*
 * Each time this component is enabled, it looks up the named PlayMaker FSM on eventOwner and sends
 * eventName to it. If the FSM is missing, an error is logged and no event is sent.
 */
using UnityEngine;

public class SendFsmEvent : MonoBehaviour
{
	public GameObject eventOwner;
	public string fsmName;
	public string eventName;

	private PlayMakerFSM _fsm;

	private void OnEnable()
	{
		Init();
		SendEvent();
	}

	private void Init()
	{
		_fsm = PlayMakerFSM.FindFsmOnGameObject(eventOwner, fsmName);
		if (_fsm == null)
		{
			Debug.LogError("SendFSMEvent - Target fsm is null");
		}
	}

	private void SendEvent()
	{
		if (_fsm != null)
			_fsm.SendEvent(eventName);
	}
}
