/*
 * Entering the state starts the asynchronous unload and transition of ZalveLor.SceneManager.
 */
using HutongGames.PlayMaker;

public class GoToPreloadedLevel : FsmStateAction {
    public override void OnEnter() {
	    ZalveLor.SceneManager.AsyncUnloadAndTransition();
    }
}
