using UnityEngine;

public enum Channel
{
    Action,
    Camera,
    Dialogue,
    Errors,
    Event,
    Gameplay,
    General,
    Input,
    Instance,
    Player,
    PlayerControllerStateMachine,
    Scripts,
    StateChanges
}

public enum Priority
{
    Low,
    Medium,
    High,
    Info,
    Warning,
    Error,
    Critical
}

/// <summary>
/// Writes "[Channel][Priority] message" to the Unity console: Error and Critical as errors,
/// Warning as a warning, the rest as plain logs.
/// </summary>
public static class Logger
{
    public static void Log(Channel channel, string message)
    {
        Log(channel, Priority.Info, message);
    }

    public static void Log(Channel channel, Priority priority, string message)
    {
        var line = "[" + channel + "][" + priority + "] " + message;
        if (priority == Priority.Error || priority == Priority.Critical)
        {
            Debug.LogError(line);
        }
        else if (priority == Priority.Warning)
        {
            Debug.LogWarning(line);
        }
        else
        {
            Debug.Log(line);
        }
    }
}
