/*
 * Plays sound and quits; Application.Quit is ignored in the editor.
 */
using ZalveLor;
using UnityEngine;

public class QuitAction : MenuAction {
    public AudioClip sound;
    public override void ExecuteAction()
    {
        AudioManager.Instance.Play(sound);
        Application.Quit();
    }
}
