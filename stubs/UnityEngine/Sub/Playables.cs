// Stand-in for UnityEngine.Playables (Unity playables): a PlayableDirector keeps the time of its asset and runs it to the end; no tracks are evaluated.
using System.Collections.Generic;

namespace UnityEngine.Playables
{
    public enum PlayState
    {
        Paused = 0,
        Playing = 1
    }

    public enum DirectorUpdateMode
    {
        DSPClock = 0,
        GameTime = 1,
        UnscaledGameTime = 2,
        Manual = 3
    }

    public struct PlayableGraph
    {
    }

    public struct FrameData
    {
    }

    public struct Playable
    {
        internal object behaviour;

        public static Playable Null
        {
            get { return default(Playable); }
        }
    }

    public abstract class PlayableBehaviour
    {
        public virtual void ProcessFrame(Playable playable, FrameData info, object playerData)
        {
        }

        internal PlayableBehaviour Copy()
        {
            return (PlayableBehaviour)MemberwiseClone();
        }
    }

    public struct ScriptPlayable<T> where T : PlayableBehaviour, new()
    {
        T behaviour;

        /// <summary>The playable gets a copy of template (a new T if there is none), as each clip plays its own behaviour.</summary>
        public static ScriptPlayable<T> Create(PlayableGraph graph, T template, int inputCount = 0)
        {
            return new ScriptPlayable<T> { behaviour = template != null ? (T)template.Copy() : new T() };
        }

        public static implicit operator Playable(ScriptPlayable<T> playable)
        {
            return new Playable { behaviour = playable.behaviour };
        }
    }

    public abstract class PlayableAsset : ScriptableObject
    {
        public abstract Playable CreatePlayable(PlayableGraph graph, GameObject owner);

        /// <summary>Seconds; endless unless the asset says otherwise.</summary>
        public virtual double duration
        {
            get { return double.PositiveInfinity; }
        }
    }

    /// <summary>
    /// Plays its asset: each frame time advances by the frame time of timeUpdateMode. At the end of
    /// the asset it stops with time left at duration. Play after a stop (or a new asset) starts from
    /// initialTime, unless time was set since.
    /// </summary>
    public class PlayableDirector : Behaviour
    {
        static readonly List<PlayableDirector> directors = new List<PlayableDirector>();
        PlayableAsset asset;
        double now;
        bool rewind = true;

        public PlayState state { get; private set; }

        public double time
        {
            get { return now; }
            set
            {
                now = value;
                rewind = false;
            }
        }

        public double initialTime { get; set; }

        public DirectorUpdateMode timeUpdateMode { get; set; } = DirectorUpdateMode.GameTime;

        public PlayableAsset playableAsset
        {
            get { return asset; }
            set
            {
                asset = value;
                Stop();
            }
        }

        public double duration
        {
            get { return asset != null ? asset.duration : 0.0; }
        }

        public void Play()
        {
            if (rewind)
                time = initialTime;
            state = PlayState.Playing;
            if (!directors.Contains(this))
                directors.Add(this);
            Engine.FrameStarting -= StepAll;
            Engine.FrameStarting += StepAll;
        }

        public void Pause()
        {
            state = PlayState.Paused;
        }

        public void Resume()
        {
            if (rewind)
                Play();
            else
                state = PlayState.Playing;
        }

        public void Stop()
        {
            rewind = true;
            state = PlayState.Paused;
        }

        static void StepAll()
        {
            foreach (var director in directors.ToArray())
            {
                if (director == null)
                    directors.Remove(director);
                else if (director.state == PlayState.Playing && director.isActiveAndEnabled)
                    director.Step();
            }
        }

        void Step()
        {
            switch (timeUpdateMode)
            {
                case DirectorUpdateMode.GameTime:
                    now += Time.deltaTime;
                    break;
                case DirectorUpdateMode.UnscaledGameTime:
                case DirectorUpdateMode.DSPClock:
                    now += Time.unscaledDeltaTime;
                    break;
            }
            if (now >= duration)
            {
                now = duration;
                Stop();
            }
        }
    }
}
