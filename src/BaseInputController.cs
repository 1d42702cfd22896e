/*
 * Base for input sources: keeps input entries on a stack with the newest on top, offering peek,
 * pop, pop by type and clearing by time, while subclasses supply the actual reads and raise Input
 * through triggerInput.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public abstract class BaseInputController : MonoBehaviour, IInputController
{
    public delegate void InputEventHandler(InputEntry inputEntry);
    public event InputEventHandler Input;

    protected Stack<InputEntry> inputBuffer = new Stack<InputEntry>();

    /// <summary>
    /// Stack.Peek throws InvalidOperationException on an empty buffer; popInput() does the same.
    /// </summary>
    public InputEntry peekInput()
    {
        return this.inputBuffer.Peek();
    }

    public void popInput()
    {
        this.inputBuffer.Pop();
    }

    /// <summary>
    /// Pops entries onto a temporary stack until one of the type is found, drops it and pushes the
    /// rest back in order. Example: top-first A, B(jump), C with jump leaves A, C. With no match
    /// everything is restored.
    /// </summary>
    public void popInput(InputEntry.Type inputType)
    {
        Stack<InputEntry> stash = new Stack<InputEntry>();
        InputEntry curr;
        do
        {
            curr = this.inputBuffer.Count > 0 ? this.inputBuffer.Pop() : null;
            if (curr != null) stash.Push(curr);
        }
        while (curr != null && curr.type != inputType);

        if (curr != null) stash.Pop();
        while(stash.Count > 0)
        {
            this.inputBuffer.Push(stash.Pop());
        }
    }

    public IEnumerable<InputEntry> peekInputs(int n)
    {
        return this.inputBuffer.Take(n).ToList();
    }

    public IEnumerable<InputEntry> peekInputs(int n, InputEntry.Type inputType)
    {
        return this.inputBuffer.Where( i => i.type == inputType ).Take(n).ToList();
    }

    /// <summary>
    /// Pops from the top only while the entry's time is later than Time.time minus olderThan,
    /// stopping at the first entry at or before that cutoff.
    /// </summary>
    public void clearBuffer(float olderThan)
    {
        float time = Time.time - olderThan;
        while(this.inputBuffer.Count > 0 && this.inputBuffer.Peek().time > time)
        {
            this.inputBuffer.Pop();
        }
    }

    protected virtual void triggerInput(InputEntry inputEntry)
    {
        if( this.Input != null )
        {
            this.Input(inputEntry);
        }
    }

    public float currDeltaTime { get; protected set; }

    public bool CanGetInput { get; set; }

    public abstract float getInput(string inputName);
    public abstract bool getInputDown(string inputName);

    public abstract float getInput(InputManager.InputAction input);
    public abstract bool getInputDown(InputManager.InputAction input);
}
