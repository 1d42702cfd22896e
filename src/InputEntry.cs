/*
 * Record of one input event: its name, kind, magnitude, timestamp and time since the previous
 * counted event.
 */
using UnityEngine;
using XInputDotNetPure;

public class InputEntry {
    
    public enum Type {
        Tap = 0,
        DoubleTap = 1,
        Hold = 2,
        Release = 3,
        Down = 4,
        Up = 5
    }

    public float value;
    public float time;
    public float deltaTime;
    public string inputName;
    public Type type;
}
