using HutongGames.PlayMaker;


	public class LoadScenes : FsmStateAction
	{
		public FsmEvent notLoadedEvent;

		public override void OnEnter()
		{
			// A false result sends notLoadedEvent; on success the action does not finish by
			// itself.
			bool flag = ZalveLor.SceneManager.AsyncUnloadAndTransition();
			if (!flag)
			{
				Fsm.Event(notLoadedEvent);
			}
		}
	}
