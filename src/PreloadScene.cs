/*
 * On entering the state, asks ZalveLor.SceneManager to transition asynchronously to targetScene
 * together with additionalScenes.
 */
using HutongGames.PlayMaker;
using UnityEngine;
using UnityEngine.SceneManagement;

public class PreloadScene : FsmStateAction
{
    public FsmString targetScene;
    public string[] additionalScenes;

    public override void OnEnter()
    {
        ZalveLor.SceneManager.AsyncTransitionTo(targetScene.Value, additionalScenes);
    }
}
