// Stand-in for UnityEngine.Time, Debug and the coroutine yield instructions (Unity engine); the frame loop sets Time.
using System;
using System.Collections;

namespace UnityEngine
{
    public static class Time
    {
        internal static bool inFixedStep;
        static float scaledDelta;

        public static float time { get; internal set; }
        public static float unscaledTime { get; internal set; }
        public static float realtimeSinceStartup { get; internal set; }
        public static float timeSinceLevelLoad { get; internal set; }
        public static float fixedTime { get; internal set; }
        public static float fixedUnscaledTime { get; internal set; }
        public static int frameCount { get; internal set; }
        static float unscaledDelta;

        /// <summary>Inside a fixed step, as in Unity, the unscaled fixed delta.</summary>
        public static float unscaledDeltaTime
        {
            get { return inFixedStep ? fixedUnscaledDeltaTime : unscaledDelta; }
            internal set { unscaledDelta = value; }
        }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float maximumDeltaTime { get; set; } = 0.3333333f;
        public static float timeScale { get; set; } = 1f;
        public static float captureFramerate { get; set; }

        public static float deltaTime
        {
            get { return inFixedStep ? fixedDeltaTime : scaledDelta; }
            internal set { scaledDelta = value; }
        }

        public static float smoothDeltaTime
        {
            // Returns the raw deltaTime, unlike Unity, which returns a smoothed value over recent
            // frames.
            get { return deltaTime; }
        }

        public static float fixedUnscaledDeltaTime
        {
            get { return timeScale > 0f ? fixedDeltaTime / timeScale : fixedDeltaTime; }
        }
    }

    public static class Debug
    {
        public static bool isDebugBuild
        {
            // Always true in this stub. In Unity it is false in player builds that are not
            // development builds.
            get { return true; }
        }

        static void Write(string line, object message, LogType type)
        {
            Console.WriteLine(line);
            Application.logHandler?.Invoke(message?.ToString(), "", type);
        }

        public static void Log(object message)
        {
            Write(message?.ToString(), message, LogType.Log);
        }

        public static void Log(object message, Object context)
        {
            // The context object is ignored here, whereas Unity uses it to link the console entry
            // to that object.
            Log(message);
        }

        public static void LogFormat(string format, params object[] args)
        {
            Log(string.Format(format, args));
        }

        public static void LogFormat(Object context, string format, params object[] args)
        {
            Log(string.Format(format, args));
        }

        public static void LogWarning(object message)
        {
            Write("Warning: " + message, message, LogType.Warning);
        }

        public static void LogWarning(object message, Object context)
        {
            LogWarning(message);
        }

        public static void LogWarningFormat(string format, params object[] args)
        {
            LogWarning(string.Format(format, args));
        }

        public static void LogError(object message)
        {
            Write("Error: " + message, message, LogType.Error);
        }

        public static void LogError(object message, Object context)
        {
            LogError(message);
        }

        public static void LogErrorFormat(string format, params object[] args)
        {
            LogError(string.Format(format, args));
        }

        public static void LogException(Exception exception)
        {
            // Logged as LogType.Error with an "Error: " prefix, unlike Unity, which logs
            // exceptions as LogType.Exception.
            LogError(exception);
        }

        public static void LogException(Exception exception, Object context)
        {
            LogError(exception);
        }

        /// <summary>
        /// Draws nothing, unlike Unity, which shows the line in the Scene view. DrawRay below draws
        /// nothing either, and Break does not pause the Editor as Unity's does.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color = default(Color), float duration = 0f, bool depthTest = true)
        {
        }

        public static void DrawRay(Vector3 start, Vector3 dir, Color color = default(Color), float duration = 0f, bool depthTest = true)
        {
        }

        public static void Break()
        {
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current
        {
            get { return null; }
        }

        public bool MoveNext()
        {
            return keepWaiting;
        }

        public virtual void Reset()
        {
        }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        float until = -1f;

        public WaitForSecondsRealtime(float time)
        {
            waitTime = time;
        }

        public float waitTime { get; set; }

        public override bool keepWaiting
        {
            get
            {
                if (until < 0f)
                    until = Time.realtimeSinceStartup + waitTime;
                if (Time.realtimeSinceStartup < until)
                    return true;
                until = -1f;
                return false;
            }
        }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;

        public WaitUntil(Func<bool> predicate)
        {
            this.predicate = predicate;
        }

        public override bool keepWaiting
        {
            get { return !predicate(); }
        }
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> predicate;

        public WaitWhile(Func<bool> predicate)
        {
            this.predicate = predicate;
        }

        public override bool keepWaiting
        {
            get { return predicate(); }
        }
    }
}
