/*
 * Drives game-wide slow motion through Time.timeScale, keeping Time.fixedDeltaTime at 0.02 times
 * the scale so physics steps match it. Enable starts a coroutine that raises SlowMotionInvoked and
 * waits the data's delay in real time. It then saves the current scale, applies the slow-down
 * factor, shows the screen effect and optionally starts real-time timers that call Disable.
 * Disable raises SlowMotionEnded, restores the saved or full scale and stops the enable and timer
 * coroutines. While managedByOtherScript is set, Enable and Disable do nothing. Loading any scene
 * other than ZalveLor.Scenes.UI_Menu_Standalone calls Disable(true).
 */
using UnityEngine;
using UnityEngine.PostProcessing;
using UnityEngine.SceneManagement;
using System.Collections;
using System;

public class SlowMotionEndedEventArgs : EventArgs
{
    public SlowMotionData data;
}

public class SlowMotionInvokedEventArgs : EventArgs
{
    public SlowMotionData data;
}

public class SlowMotionManager : Singleton<SlowMotionManager>
{
    /// <summary>
    /// Used only when the data sets useSafeAutoStop, and counted in real seconds, so the slow-down
    /// factor does not stretch it.
    /// </summary>
    [Tooltip("This overrides any longer duration set by anything else. It's used as a fallback just in case of bugs happening")]
    public float maxDuration = 3f;

    /// <summary>
    /// True from the end of the enable delay until Disable, and Enable ignores calls while it is
    /// set.
    /// </summary>
    public bool toggled = false;

    public GameObject screenEffect;

    public PostProcessingProfile defaultProfile;
    public PostProcessingProfile postProcessingProfile;

    public bool managedByOtherScript = false;

    private Coroutine _defaultDisabler;
    private Coroutine _autoStopDisabler;
    private Coroutine _profileResetter;
    private Coroutine _enabler;
    private Coroutine _disabler;

    private float _transitionTime;
    private PostProcessingBehaviour _postProcessingBehaviour;

    private TimeUpdatableProfile _timeUpdatableProfile;

    /// <summary>
    /// Stays null until the first slow motion starts, so SlowMotionEnded can carry null data, for
    /// example on a scene load before any slow motion.
    /// </summary>
    private SlowMotionData _lastSlowMotoionData = null;

    private Camera _mainCamera;
    private float _oldTimeScale;

    public event EventHandler<SlowMotionInvokedEventArgs> SlowMotionInvoked;
    public event EventHandler<SlowMotionStartedEventArgs> SlowMotionStarted;
    public event EventHandler<SlowMotionEndedEventArgs> SlowMotionEnded;

    public static SlowMotionManager Instance
    {
        get { return mInstance; }
        private set { mInstance = value; }
    }

    private void Awake()
    {
        _mainCamera = Camera.main;
        _oldTimeScale = 1f;
    }

    private void OnEnable()
    {
        SceneManager.sceneLoaded += OnSceneLoaded;
    }

    private void OnSceneLoaded(Scene s, LoadSceneMode m)
    {
        if (s.name != ZalveLor.Scenes.UI_Menu_Standalone)
        {
            Disable(true);
        }
    }

    private void Update()
    {
        DoDebugCrap();
    }

    public void SetManagedByOtherScript(bool managed)
    {
        managedByOtherScript = managed;
        // Turning management on cancels a pending or finished enable and clears toggled, but
        // leaves the time scale as it is.
        if (managed && _enabler != null)
        {
            StopCoroutine(_enabler);
            _enabler = null;
            toggled = false;
        }
    }

    public void Enable(SlowMotionData data, ZalveLor.SlowMotionProfile profile = null)
    {
        if (managedByOtherScript)
        {
            return;
        }
        // InvokeEnable never clears _enabler itself, so after one start every further Enable is
        // ignored until Disable resets it.
        if (_enabler == null && !toggled)
        {
            SlowMotionData activeData = profile != null ? profile.data : data;
            _enabler = StartCoroutine(InvokeEnable(activeData));
        }
    }

    private IEnumerator InvokeEnable(SlowMotionData data)
    {
        if (SlowMotionInvoked != null)
        {
            SlowMotionInvoked(this, new SlowMotionInvokedEventArgs { data = data });
        }

        // Delay in real time, so it's independent from Time.timeScale

        yield return new WaitForSecondsRealtime(data.delay);
        toggled = true;
        if (SlowMotionStarted != null)
        {
            SlowMotionStarted(this, new SlowMotionStartedEventArgs { data = data });
        }
        _lastSlowMotoionData = data;

        // Captured before the new scale is set, so Disable can return to it: if another script
        // left the scale at 0.5, Disable restores 0.5.
        _oldTimeScale = Time.timeScale;

        if (data.useSafeAutoStop)
        {
            _defaultDisabler = StartCoroutine(InvokeDefaultDisabler());
        }

        Time.timeScale = data.slowDownFactor;
        // Keep physics in synch with game time
        Time.fixedDeltaTime = Time.timeScale * .02f;

        if (data.showScreenEffect)
        {
            if (screenEffect != null)
            {
                screenEffect.SetActive(true);
            }
            else
            {
                Debug.Log("SlowMotionManager - screenEffect game object is missing!");
            }
        }

        // Both timers can run at once, and whichever fires first stops the other: a duration of 5
        // with a maxDuration of 3 ends after 3 real seconds.
        if (data.autoStop)
        {
            _autoStopDisabler = StartCoroutine(InvokeAutoStopDisabler(data.duration));
        }
    }

    public void Disable(bool forceFullTimescale = false)
    {
        if (managedByOtherScript)
        {
            return;
        }
        if (SlowMotionEnded != null)
        {
            SlowMotionEnded(this, new SlowMotionEndedEventArgs { data = _lastSlowMotoionData });
        }

        if (screenEffect != null)
        {
            screenEffect.SetActive(false);
        }

        // The assigned time scale also sets the physics step, so restoring an old scale of 0.5
        // gives 0.01, and forcing full speed gives 0.02.
        Time.fixedDeltaTime = .02f * (Time.timeScale = forceFullTimescale ? 1f : _oldTimeScale);
        toggled = false;

        if (_enabler != null)
        {
            // Cancels a pending start; the disabler coroutines are stopped below.
            StopCoroutine(_enabler);
        }
        _enabler = null;
        if (_defaultDisabler != null)
        {
            StopCoroutine(_defaultDisabler);
            _defaultDisabler = null;
        }
        if (_autoStopDisabler != null)
        {
            StopCoroutine(_autoStopDisabler);
            _autoStopDisabler = null;
        }
    }

    private IEnumerator InvokeAutoStopDisabler(float time)
    {
        yield return new WaitForSecondsRealtime(time);

        if (_defaultDisabler != null)
        {
            StopCoroutine(_defaultDisabler);
        }
        Disable();
    }

    private IEnumerator InvokeDefaultDisabler()
    {
        yield return new WaitForSecondsRealtime(maxDuration);

        if (_autoStopDisabler != null)
        {
            StopCoroutine(_autoStopDisabler);
        }
        Disable();
    }

    private void DoDebugCrap()
    {
        if (!Debug.isDebugBuild)
        {
            return;
        }
        if (Input.GetKeyDown(KeyCode.KeypadPlus))
        {
            // The check comes before doubling, so 0.75 becomes 1.5 and then stops, while halving
            // has no lower bound.
            if (Time.timeScale >= 1)
            {
                return;
            }
            Time.timeScale *= 2;
            Time.fixedDeltaTime = .02f * Time.timeScale;
        }
        if (Input.GetKeyDown(KeyCode.KeypadMinus))
        {
            Time.timeScale /= 2;
            Time.fixedDeltaTime = .02f * Time.timeScale;
        }
    }
}
