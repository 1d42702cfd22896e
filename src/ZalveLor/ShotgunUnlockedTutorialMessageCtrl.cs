/*
 * Pauses the game on a tutorial message and dismisses it when the player holds a confirm input
 * long enough. Show plays the PlayableDirector timeline from the start, blocks the pause menu,
 * sets Time.timeScale to 0 and hands slow motion to other control. After cutscenePauseTimeStamp
 * real seconds it pauses the timeline and sets Available. While Available, Update fills
 * circularProgressImage from the hold, and reaching amountToDismiss undoes those steps in
 * ResumeDirector and switches the UI back to the HUD.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.UI;
using ZalveLor;
using ZenroNix.UI;

namespace ZalveLor
{
public class ShotgunUnlockedTutorialMessageCtrl : BaseBehaviour
{
    public float cutscenePauseTimeStamp;
    public Image circularProgressImage;
    public float amountToDismiss;
    public float increaseRate;
    public InputManager.InputAction confirmInputAction;
    public SlowMotionData slowMotionData;
    public AudioClip messageSound;

    private PlayableDirector _pd;
    private float _currentAmount;
    private bool _increasing;
    private ZenroNix.UI.UIManager _uiManager;

    public bool Available { get; set; }

    private void Awake()
    {
        _pd = GetComponent<PlayableDirector>();
        _uiManager = FindObjectOfType<ZenroNix.UI.UIManager>();
        Available = false;
    }
    
    public void Show()
    {
        StartCoroutine(PlayTimeline());
    }

    IEnumerator PlayTimeline()
    {
        if (_uiManager != null) {
            _uiManager.SendUIEvent("G_UI_TUTORIAL");
        }

        PlayerController player = PlayersManager.Instance.MainPlayer;
        // The sound plays at the main player's position, or at the origin when there is none.
        Vector3 sp = player == null ? Vector3.zero : player.transform.position;
        
        _pd.time = 0.0;
        AudioManager.Instance.Play(messageSound, 1, 0, 0, 1, sp);
        _pd.Play();


        if (_uiManager != null) {
            _uiManager.PreventPauseMenuLoading = true;
            // Paired with the Pop in ResumeDirector, which runs only when the stack is not empty.
            _uiManager.PreventPauseMenuStack.Push(true);
        }
        Time.timeScale = 0;
        
        SlowMotionManager.Instance.SetManagedByOtherScript(true);
        


        // A real-time wait, since scaled waits would never end with Time.timeScale at 0.
        yield return new WaitForSecondsRealtime(cutscenePauseTimeStamp);
        Available = true;
        _pd.Pause();
    }

    void Update()
    {
        UpdateProgress();
    }

    void ResumeDirector()
    {
        _pd.Resume();
        
        SlowMotionManager.Instance.SetManagedByOtherScript(false);

        if (_uiManager != null) {
            _uiManager.PreventPauseMenuLoading = false;
            if (_uiManager.PreventPauseMenuStack.Count > 0) {
                _uiManager.PreventPauseMenuStack.Pop();
            }
        }
        
        Time.timeScale = 1;
    }

    void UpdateProgress()
    {
        if (Available)
        {
            if (InputManager.GetInputDown(InputManager.InputSource.Player1, confirmInputAction))
            {
                _increasing = true;
            }
            else if (InputManager.GetInputUp(InputManager.InputSource.Player1, confirmInputAction))
            {
                // Releasing the input restarts the hold from zero.
                _increasing = false;
                _currentAmount = 0;
            }
            
            if (_increasing)
            {
                // Unscaled time for the same reason, e.g. increaseRate 2 and amountToDismiss 1
                // need a 0.5 s hold. Image.fillAmount is clamped to 0–1, so a threshold above 1
                // leaves the circle full before dismissal.
                _currentAmount += increaseRate * Time.unscaledDeltaTime;
                circularProgressImage.fillAmount = _currentAmount;
                if (_currentAmount >= amountToDismiss)
                {
                    _increasing = false;
                    _currentAmount = 0;
                    ResumeDirector();

                    if (_uiManager != null) {
                        _uiManager.SendUIEvent("G_UI_HUD");
                        Available = false;
                    }
                   
                }
            }
            else
            {
                circularProgressImage.fillAmount = 0;
            }
        }
    }
}
}
