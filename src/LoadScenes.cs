/*
 * Starts the scene manager's asynchronous unload and transition, and sends notLoadedEvent when
 * that call returns false.
 */
using HutongGames.PlayMaker;


	public class LoadScenes : FsmStateAction
	{
		public FsmEvent notLoadedEvent;

		public override void OnEnter()
		{
			if (!ZalveLor.SceneManager.AsyncUnloadAndTransition())
			{
				Fsm.Event(notLoadedEvent);
			}
		}
	}
