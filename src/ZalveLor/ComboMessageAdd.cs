using HutongGames.PlayMaker;
using UnityEngine;

namespace ZalveLor
{
	public class ComboMessageAdd : FsmStateAction
	{

		public FsmString message;

		ComboMessagesCtrl _m;

		public ComboMessageAdd()
		{
			
		}

		public override void OnEnter () 
		{
			_m = Object.FindObjectOfType<ComboMessagesCtrl> ();
			// With no ComboMessagesCtrl it logs and finishes; otherwise it adds the message and
			// finishes.
			if ( _m == null )
			{
				Debug.Log ("No ComboMessagesCtrl in the scene.");
				Finish ();
				return;
			}
			_m.AddMessage ( message.Value );
			Finish ();
		}
	}
}
