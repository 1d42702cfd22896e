/*
 * Input controller whose values are set from code instead of read from a device. Awake gives every
 * input action a zero value, setInput stores clamped values, and the getters read them back by
 * enum or by action name. setInputEntry stamps an entry with timing, pushes it onto the inherited
 * buffer and triggers it.
 */
#pragma warning disable CS0618
using System;
using System.Collections.Generic;
using UnityEngine;
public class VirtualInputController : BaseInputController
{
	private Dictionary<InputManager.InputAction, float> inputValues;

	public void Awake()
	{
		this.inputValues = new Dictionary<InputManager.InputAction, float>();
		Array values = Enum.GetValues(typeof(InputManager.InputAction));
		foreach (InputManager.InputAction key in values)
		{
			// Every action gets a key, so later lookups by enum always find one.
			this.inputValues[key] = 0f;
		}
	}

	public void setInputEntry(InputEntry inputEntry)
	{
		inputEntry.deltaTime = this.currDeltaTime;
		inputEntry.time = Time.time;
		// The accumulated delta goes to this entry and is then zeroed, so it is not counted again
		// in the next entry.
		this.currDeltaTime = 0f;
		this.inputBuffer.Push(inputEntry);
		base.triggerInput(inputEntry);
	}

	public void setInput(InputManager.InputAction input, float value)
	{
		// Clamped to [-1, 1]. For example, 1.5 is stored as 1 and -3 as -1.
		this.inputValues[input] = Mathf.Clamp(value, -1f, 1f);
	}

	public override float getInput(string inputName)
	{
		// Enum.Parse throws if the name matches no action.
		InputManager.InputAction key = (InputManager.InputAction)Enum.Parse(typeof(InputManager.InputAction), inputName);
		return this.inputValues[key];
	}

	public override bool getInputDown(string inputName)
	{
		InputManager.InputAction key = (InputManager.InputAction)Enum.Parse(typeof(InputManager.InputAction), inputName);
		// Any nonzero value counts as down, including a negative one.
		return this.inputValues[key] != 0f;
	}

	public override float getInput(InputManager.InputAction input)
	{
		return this.inputValues[input];
	}

	public override bool getInputDown(InputManager.InputAction input)
	{
		return this.inputValues[input] != 0f;
	}
}
