/*
 * Turns raw button transitions from InputManager into higher-level InputEntry events and drives
 * gamepad rumble. Every frame checkInputs walks all input names and emits Down on press and Hold
 * once a press lasts 0.3 s. On release it emits either Release (after a Hold) or Tap, plus
 * DoubleTap for a quick second tap, and finally Up. Three dictionaries keyed by input name carry
 * each press across frames. triggerInput stamps every entry with the press value and the time
 * since the last counted event, then pushes it to inputBuffer and the base class. vibrate replaces
 * any running rumble coroutine with a new one.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using XInputDotNetPure;

public class InputController : BaseInputController {

    public InputManager.InputSource inputSource;

    /// <summary>
    /// Running rumble coroutine, or null once it finishes or is stopped.
    /// </summary>
    private Coroutine vibrationHandler;
    /// <summary>
    /// The previous Tap entry, used to detect a DoubleTap; cleared once one fires.
    /// </summary>
    private InputEntry lastTap;
    /// <summary>
    /// Time.time of each press still waiting to reach the 0.3 s hold threshold.
    /// </summary>
    private readonly Dictionary<string, float> holdBuffer = new Dictionary<string, float>();
    /// <summary>
    /// Input magnitude captured at press, reused as the value of every entry up to that button's
    /// Up.
    /// </summary>
    private readonly Dictionary<string, float> valueBuffer = new Dictionary<string, float>();

    /// <summary>
    /// Buttons that passed the hold threshold, mapped to the time Hold fired; their release yields
    /// Release instead of Tap.
    /// </summary>
    public readonly Dictionary<string, float> holdingBuffer = new Dictionary<string, float>();

    void Awake()
    {
        this.CanGetInput = true;
    }

    void Update() {
        checkInputs();
	}

    void OnDestroy() {
        // Stopping the coroutine skips its own reset step, so the motors are zeroed here to keep
        // the pad from rumbling on.
        if (isPad && vibrationHandler != null) {
            StopCoroutine(vibrationHandler);
            GamePad.SetVibration(padPlayerIndex, 0f, 0f);
        }
    }

    void checkInputs() {
        
        // Accumulates until an entry other than Down or Up is emitted, giving each entry the time
        // since the last such event.
        currDeltaTime += Time.deltaTime;

        foreach(string button in InputManager.inputs) {
            
            // Input Down
            if(InputManager.GetInputDown(inputSource, button)) {
                holdBuffer[button] = Time.time;
                valueBuffer[button] = getInput(button);
				triggerInput(button, InputEntry.Type.Down);
            }

			// Input Up
            else if(InputManager.GetInputUp(inputSource, button)) {
                
                // Example: press at 1.0 and release at 1.1 gives Down, Tap, Up; still held at 1.3
                // gives Hold, and the later release gives Release, Up.
                if(holdingBuffer.ContainsKey(button)) {
                    triggerInput(button, InputEntry.Type.Release);
                    holdingBuffer.Remove(button);
                }

                else {
                    triggerInput(button, InputEntry.Type.Tap);
                    holdBuffer.Remove(button);

                    // The second tap counts only if the same button's previous Tap was less than
                    // 0.2 s before now.
                    if(lastTap != null && lastTap.inputName == button && (Time.time - lastTap.time) < 0.2f) {
                        triggerInput(button, InputEntry.Type.DoubleTap);
                        lastTap = null;
                    }
                    else {
                        lastTap = peekInput();
                    }
                }

                // Up comes after Tap or Release and before the value is dropped, so it carries the
                // press magnitude too.
                triggerInput(button, InputEntry.Type.Up);
				valueBuffer.Remove(button);
            }

            // Input Held
            else if(holdBuffer.ContainsKey(button) && (Time.time - holdBuffer[button]) >= 0.3f) {
                triggerInput(button, InputEntry.Type.Hold);
                holdBuffer.Remove(button);
                holdingBuffer[button] = Time.time;
            }
        }
    }

    protected void triggerInput(string inputName, InputEntry.Type type) {
            
        var input  = new InputEntry {
            value = valueBuffer.ContainsKey(inputName) ? valueBuffer[inputName] : 1f,
            inputName = inputName,
            time = Time.time,
            deltaTime = currDeltaTime,
            type = type
        };
        
        if(type == InputEntry.Type.DoubleTap) {
            // lastTap is non-null here because DoubleTap is only raised inside the branch that
            // checks it; the sum spans both taps.
            input.deltaTime += lastTap.deltaTime;
        }
        
        inputBuffer.Push(input);
        
        base.triggerInput(input);

		// Down and Up do not reset the timer, so a Tap's deltaTime still covers the time since the
		// previous Tap, Hold, Release or DoubleTap.
		if (type != InputEntry.Type.Down && type != InputEntry.Type.Up)
            currDeltaTime = 0;
	}

	#region Getter functions

	/// <summary>
	/// Returns the magnitude of the input (could be useful for movement). Return 0 if the input is disabled or not given.
	/// </summary>
	public override float getInput(string inputName) {
        // Returns 0 when input is blocked, when the component is destroyed (Unity's overloaded
        // null check) or when it is disabled.
        if(!this.CanGetInput)
            return 0.0F;

		// Cannot get input on destroyed players
		if (this == null) return 0f;
        return this.enabled ? InputManager.GetInput(inputSource, inputName) : 0f;
    }

	/// <summary>
	/// Returns true if the input is happening right now.
	/// </summary>
	public override bool getInputDown(string inputName) {
        // Same gates as getInput, returning false instead of 0.
        if(!this.CanGetInput)
            return false;

		// Cannot get input on destroyed players
		if (this == null) return false;
        return (enabled && InputManager.GetInputDown(inputSource, inputName));
    }

    public override float getInput(InputManager.InputAction input)
    {
        if (!this.CanGetInput)
            return 0.0F;

        // Cannot get input on destroyed players
        if (this == null) return 0f;
        return this.enabled ? InputManager.GetInput(inputSource, input) : 0f;
    }

    public override bool getInputDown(InputManager.InputAction input)
    {
        if (!this.CanGetInput)
            return false;

        // Cannot get input on destroyed players
        if (this == null) return false;
        return (enabled && InputManager.GetInputDown(inputSource, input));
    }

	#endregion
	
	#region Gamepad Functions

	public bool isPad {

		get {
			var local = this.inputSource == InputManager.InputSource.Player1;
			return true;
		}
    }

	public XInputDotNetPure.PlayerIndex padPlayerIndex {

        get {
            var local = this.inputSource == InputManager.InputSource.Player1;
			// Player1 uses pad One; every other source maps to pad Two.
			return local ? XInputDotNetPure.PlayerIndex.One : XInputDotNetPure.PlayerIndex.Two;
        }
    }

    public Coroutine vibrate(float lowIntensity, float highIntensity, float duration) {

        // Only one rumble runs at a time: a new call replaces the running one.
        if(vibrationHandler != null) {
            StopCoroutine(vibrationHandler);
        }

        if(isPad) {
            vibrationHandler = StartCoroutine(vibrator(lowIntensity, highIntensity, duration));
        }

        return vibrationHandler;
    }

    private IEnumerator vibrator(float lowIntensity, float highIntensity, float duration) {
        // The index is captured once so the reset targets the same pad the rumble started on.
        var playerIndex = this.padPlayerIndex;
        GamePad.SetVibration(playerIndex, lowIntensity, highIntensity);
        yield return new WaitForSeconds(duration);
        GamePad.SetVibration(playerIndex, 0f, 0f);
        vibrationHandler = null;
    }

    public void StopVibration() {
        if(vibrationHandler != null) {
            StopCoroutine(vibrationHandler);
            vibrationHandler = null;
        }

        // Motors are zeroed even when no coroutine was running.
        var playerIndex = this.padPlayerIndex;
        GamePad.SetVibration(playerIndex, 0f, 0f);
    }

	#endregion

}
